/*
 * Exercises the tutorial UI by walking a tagged player into trigger boxes placed along the z axis.
 * ui builds the shared events, the player, the save component and the manager, which gets one
 * named object per tutorial image. It then hides every image so that shown can test visibility by
 * name. Triggers are made by trigger and crossed with enter, which moves the player and runs a
 * single frame. The tests check when images and subtitles appear and vanish, the slowed time
 * scale, posted sounds, once-only showing, the gliding unlock, pausing and the push prompt.
 */
using System.Linq;
using Traces.SaveSystem;
using UnityEngine;
using Xunit;

namespace Traces.Tests
{
    public class TutorialTests : EngineTest
    {
        static readonly string[] images = { "swipeUp", "swipeDown", "hold", "tilt", "shieldPickup", "energyShard", "energyShardPickedUp", "sanctuary", "fairyCircles", "fairyCircleBoost", "ruinRepair", "collectables" };
        GameEvent tutorial, subtitles;
        GameObject player;
        UISaver saver;

        /// <summary>
        /// Must run before trigger or enter, since it sets the tutorial, subtitles, player and
        /// saver fields they use.
        /// </summary>
        TutorialUIManager ui()
        {
            tutorial = Event();
            subtitles = Event();
            player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<BoxCollider>();
            // Without gravity, the player's body stays wherever enter places it.
            player.AddComponent<Rigidbody>().useGravity = false;
            saver = Make<UISaver>(null, null, ("listened", Event()));
            var manager = Make<TutorialUIManager>(null, null, images.Select(n => (n, (object)new GameObject(n))).Append(("listened", tutorial)).ToArray());
            // GameObject.Find returns only active objects, so hiding the images here is what lets
            // shown report visibility.
            foreach (var n in images) GameObject.Find(n).SetActive(false);
            var response = new ArgEvent();
            response.AddListener(manager.ShowSubitle);
            // Subtitle requests reach the manager only through this responder, which forwards the
            // subtitles event to ShowSubitle.
            Make<EventResponder>(null, null, ("listened", subtitles), ("response", response));
            return manager;
        }

        T trigger<T>(float z, params (string, object)[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.transform.position = new Vector3(0, 0, z);
            return Make<T>(null, go, fields);
        }

        void enter(float z)
        {
            player.transform.position = new Vector3(0, 0, z);
            // One frame is enough for the trigger enter and exit callbacks to fire.
            Engine.Frame();
        }

        static bool shown(string name) => GameObject.Find(name) != null;

        [Fact]
        public void TriggersShowImageAndSubtitleOnceEachForTheirTime()
        {
            ui();
            trigger<UIImageTrigger>(5, ("tutorialImageEvent", tutorial), ("image", TutorialUIManager.TutorialState.Sliding), ("saveScript", saver), ("showImage", UISaver.ImageSave.Sliding));
            trigger<UIImageTrigger>(7, ("tutorialImageEvent", tutorial), ("image", TutorialUIManager.TutorialState.Sliding), ("saveScript", saver), ("showImage", UISaver.ImageSave.DeactivateSliding));
            trigger<SubtitleTriggers>(10, ("player", player), ("subtitleEvent", subtitles), ("subtitle", TutorialUIManager.TutorialSubtitle.Sanctuary), ("timeShow", 1f), ("saveScript", saver), ("showSubtitle", UISaver.SubtitleSave.Sanctuary));

            enter(5);
            // The fixed step of 0.001 is the 0.02 restored later, scaled by the 0.05 time scale.
            Assert.Equal((true, 0.05f, 0.001f), (shown("tilt"), Time.timeScale, Time.fixedDeltaTime));
            Frames(49);
            enter(7);
            Frames(45);
            Assert.Equal(0.05f, Time.timeScale);
            Frames(10);
            // Slow motion ends within these last ten frames, and both values return to normal.
            Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
            Assert.Equal(new[] { "SFX_Shrine_Enter", "SFX_Shrine_Enter", "SFX_Shrine_Exit" }, AkSoundEngine.Posted.Select(p => p.eventName));
            Assert.True(shown("tilt"));

            enter(10);
            Assert.True(shown("sanctuary"));
            Frames(45);
            Assert.True(shown("sanctuary"));
            Frames(250);
            Assert.False(shown("sanctuary"));
            // Leaving to z 0 and revisiting every trigger must not show anything or slow time
            // again, since each has already been shown once.
            enter(0);
            enter(5);
            enter(10);
            Assert.Equal((false, false, 1f), (shown("tilt"), shown("sanctuary"), Time.timeScale));
        }

        [Fact]
        public void ImagesFreezeWhileOffAndGlidingWaitsForItsUnlock()
        {
            var manager = ui();
            var states = Make<CharacterStateManager>(null, null, ("listened", Event()), ("playerObject", player));
            trigger<UIImageTrigger>(5, ("tutorialImageEvent", tutorial), ("image", TutorialUIManager.TutorialState.ActivateGliding), ("saveScript", saver),
                ("showImage", UISaver.ImageSave.GlideActivate), ("characterStateManager", states.gameObject), ("isGlidingTutorial", true));
            enter(5);
            // Before the unlock, the gliding trigger neither shows its image nor slows time.
            Assert.Equal((false, 1f), (shown("swipeUp"), Time.timeScale));
            states.UnlockGliding();
            // Stepping out and back in fires the trigger again, now that gliding is unlocked.
            enter(0);
            enter(5);
            Assert.True(shown("swipeUp"));

            tutorial.Raise(new TutorialEventArgs(TutorialUIManager.TutorialState.Walk));
            // While toggled off, 300 frames pass with no image appearing. Once toggled on again,
            // the hold image appears within 200 frames and is gone 60 frames later.
            manager.ToggleTutorial(false);
            Frames(300);
            Assert.Equal((false, false), (shown("swipeUp"), shown("hold")));
            manager.ToggleTutorial(true);
            Frames(200);
            Assert.True(shown("hold"));
            Frames(60);
            Assert.False(shown("hold"));
        }

        [Fact]
        public void PushableShowsTheButtonInRangeAndPushesItsParent()
        {
            ui();
            var buttonEvent = Event();
            var button = new GameObject("button");
            button.SetActive(false);
            Make<ActionButtonActivator>(null, null, ("listened", buttonEvent), ("but", button));
            var boulder = new GameObject("boulder");
            var body = boulder.AddComponent<Rigidbody>();
            (body.useGravity, body.mass) = (false, 2f);
            // The trigger sits on a child rotated 90 degrees about y, while the pushed body is the
            // parent boulder.
            var ball = new GameObject("ball");
            ball.transform.SetParent(boulder.transform);
            ball.transform.localRotation = Quaternion.Euler(0, 90, 0);
            ball.AddComponent<SphereCollider>().isTrigger = true;
            var push = Make<Pushable>(null, ball, ("buttonEvent", buttonEvent), ("force", 4f));
            player.transform.position = new Vector3(0, 0, 20);
            Engine.Frame();

            // With the player out of range at z 20, this push must leave the boulder still.
            push.Push();
            enter(1);
            Assert.True(button.activeSelf);
            push.Push();
            Engine.Frame();
            // A speed of 2 matches the force of 4 divided by the boulder's mass of 2.
            Assert.Equal(new Vector3(0, 0, 2), body.velocity);
            enter(20);
            push.Push();
            Engine.Frame();
            // Once the player leaves, the button hides and a further push leaves the velocity
            // unchanged.
            Assert.Equal((false, new Vector3(0, 0, 2)), (button.activeSelf, body.velocity));
        }
    }
}
