/*
 * Checks that the cutscene manager plays its timelines, hands control back when they end or are
 * skipped, and raises its events in order. The manager helper wires fresh events into it, along
 * with a player that has a collider and rigidbody, a disabled movement component and inactive
 * cameras. Every raised event is appended to one shared list. Both timelines last 0.1 seconds, so
 * six frames of 0.02 seconds finish one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

namespace Traces.Tests
{
    public class CutsceneTests : EngineTest
    {
        GameEvent cutEvent, tutorial, shield, done;
        List<string> raised = new List<string>();
        GameObject cams, player;
        CharacterMovement movement;
        PlayableDirector intro, shieldScene;

        /// <summary>
        /// Each call replaces the shared fields, so a test calls it once and then reads those
        /// fields.
        /// </summary>
        CutSceneManager manager(bool playFirst)
        {
            (cutEvent, tutorial, shield, done) = (Event(), Event(), Event(), Event());
            cams = new GameObject("cams");
            player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<BoxCollider>();
            var holder = new GameObject("movement");
            holder.SetActive(false);
            movement = holder.AddComponent<CharacterMovement>();
            cams.SetActive(false);
            intro = Make<PlayableDirector>("Cutscene_Intro");
            shieldScene = Make<PlayableDirector>("Cutscene_Shield");
            intro.duration = shieldScene.duration = 0.1;
            // Tutorial events are recorded by their state name and the others by fixed words, so
            // the one list shows the order across all three events.
            tutorial.OnRaisedArgs += a => raised.Add(((TutorialEventArgs)a).tutorialState.ToString());
            shield.OnRaised += () => raised.Add("shield");
            done.OnRaised += () => raised.Add("done");
            return Make<CutSceneManager>("manager", null, ("listened", cutEvent), ("playFirstCutScene", playFirst),
                ("characterMovement", movement), ("playerTransform", player.transform), ("playerRigidbody", player.AddComponent<Rigidbody>()),
                ("shieldEvent", shield), ("tutorialEvent", tutorial), ("cutsceneEvent", done), ("cams", cams),
                ("cutScenes", new List<PlayableDirector> { intro, shieldScene }));
        }

        [Fact]
        public void FirstCutsceneThenTriggeredOneTakeAndHandBackControl()
        {
            manager(true);
            var body = player.GetComponent<Rigidbody>();
            body.useGravity = false;
            var place = new GameObject("place").transform;
            place.position = new Vector3(10, 0, 0);
            var trigger = new GameObject("trigger");
            trigger.AddComponent<BoxCollider>();
            trigger.transform.position = new Vector3(0, 0, 5);
            Make<CutsceneTrigger>(null, trigger, ("cutSceneEvent", cutEvent), ("cutSceneNumber", 1), ("playerPlacement", place));

            // With playFirst true, the intro starts on the first frame with movement off and
            // cameras on. Six frames (0.12 s) pass its 0.1 s length, after which control returns
            // and done then Walk are raised.
            Engine.Frame();
            Assert.Equal((false, true, PlayState.Playing), (movement.enabled, cams.activeSelf, intro.state));
            Frames(6);
            Assert.Equal((true, false, PlayState.Paused), (movement.enabled, cams.activeSelf, intro.state));
            Assert.Equal(new[] { "done", "Walk" }, raised);

            // The player at z = 4.5 overlaps the trigger's collider at z = 5. The trigger turns
            // off, and the player is moved to the placement point and stopped. Cutscene 1 then
            // raises done, shield and ActivateSliding.
            player.transform.position = new Vector3(0, 0, 4.5f);
            body.velocity = new Vector3(1, 2, 3);
            Engine.Frame();
            Assert.Equal((false, false, true), (trigger.activeSelf, movement.enabled, cams.activeSelf));
            Assert.Equal((new Vector3(10, 0, 0), Vector3.zero), (player.transform.position, body.velocity));
            Frames(8);
            Assert.Equal(new[] { "done", "Walk", "done", "shield", "ActivateSliding" }, raised);
            Assert.True(movement.enabled);
        }

        [Fact]
        public void SkipStopsTheCutsceneThatPlaysAtOnce()
        {
            var cut = manager(false);
            Engine.Frame();
            // Skipping just after the intro starts hands control back at once and still raises the
            // intro's done and Walk.
            cutEvent.Raise(new CutsceneEventArgs(0, null));
            cut.Skip();
            Assert.Equal((true, false, PlayState.Paused), (movement.enabled, cams.activeSelf, intro.state));

            // Each SetBinding and Play pair starts the next timeline in the list. Skipping the
            // shield scene still raises its done, shield and ActivateSliding. A further play after
            // both timelines adds only one more done.
            cut.SetBinding();
            cut.Play();
            Assert.Equal((PlayState.Paused, PlayState.Playing, true), (intro.state, shieldScene.state, cams.activeSelf));
            cut.Skip();
            Assert.Equal((PlayState.Paused, false), (shieldScene.state, cams.activeSelf));
            cut.SetBinding();
            cut.Play();
            Frames(8);
            Assert.Equal(new[] { "done", "Walk", "done", "shield", "ActivateSliding", "done" }, raised);

            var toggled = new GameObject("skip button");
            // OnMouseDown is sent as a click would call it, and the held object is expected to
            // switch off.
            Make<CutsceneSkipMiddleManagement>("skip", null, ("obj", toggled)).SendMessage("OnMouseDown");
            Assert.False(toggled.activeSelf);
        }
    }
}
