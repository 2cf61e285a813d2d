/*
 * Checks how the sanctuary grows as ruins are rebuilt and how collectables are counted. Level
 * builds one shared setup: four sanctuary stages with only the first shown, two hidden trails,
 * three pan views and three fairy-circle views, a trigger at x = 10 with a RuinCamera, and a
 * LevelManager whose object is activated after the sanctuary's. Shown reads the stages and then
 * the trails as one flag array, and the fields keep the events, camera and counters the tests
 * assert on.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Traces.SaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    public class SanctuaryTests : LevelTest
    {
        GameEvent collect, shards, subtitle;
        GameObject[] states, trails, views;
        Camera cam;
        CinemachineBrain brain;
        int upgrades;
        List<TutorialUIManager.TutorialSubtitle> subs;

        LevelManager Level()
        {
            (collect, shards, subtitle) = (Event(), Event(), Event());
            var (trail, upgrade) = (Event(), Event());
            subs = Heard(subtitle, a => ((TutorialSubtitleArgs)a).tutorialSubtitle);
            upgrade.OnRaised += () => upgrades++;
            var saver = Make<UISaver>("saver", null, ("listened", Event()));
            states = new[] { At("s0", 0), At("s1", 0, 0, false), At("s2", 0, 0, false), At("s3", 0, 0, false) };
            trails = new[] { At("t1", 0, 0, false), At("t2", 0, 0, false) };
            views = new[] { At("v1", 0, 10), At("v2", 0, 20), At("v3", 0, 30), At("f1", 0, 5), At("f2", 0, 5), At("f3", 0, 5) };
            Make<TrailBehavior>("trails", null, ("listened", trail), ("firstTrail", trails[0]), ("secondTrail", trails[1]));
            var (go, c, b) = TriggerWithCamera(10);
            (cam, brain) = (c, b);
            var level = At("level", 0, 0, false);
            // The first three views go to the sanctuary pan and the last three to the fairy-circle
            // pan.
            Make<SanctuaryBehavior>(null, go, ("LevelManagerTracker", level), ("trailEvent", trail), ("upgradeShieldEvent", upgrade), ("walkEvent", Event()),
                ("virtualCameraPan", views[..3]), ("fairyCirclePan", views[3..]), ("saveScript", saver), ("tutorialSubtitle", subtitle), ("sanctuaryStates", states.ToList()));
            var manager = Make<LevelManager>(null, level, ("listened", collect), ("saveScript", saver), ("tutorialSubtitle", subtitle), ("evilShards", shards), ("sanctuary", go));
            go.SetActive(true);
            level.SetActive(true);
            return manager;
        }

        bool[] Shown() => states.Concat(trails).Select(s => s.activeSelf).ToArray();

        [Fact]
        public void RebuiltRuinGrowsTheSanctuaryOpensItsTrailAndPansToItThenTheFairyCircle()
        {
            var manager = Level();
            var fix = Event();
            var counted = new ArgEvent();
            // Through the EventResponder, each raise of fix calls manager.RuinRebuilt.
            counted.AddListener(_ => manager.RuinRebuilt());
            Make<EventResponder>("fixes", null, ("listened", fix), ("response", counted));
            var player = Player(5);
            Engine.Frame(0.1f);
            MoveTo(player, 10);
            MoveTo(player, 5);
            // Entering before any rebuild leaves only the first stage shown.
            Assert.Equal(new[] { true, false, false, false, false, false }, Shown());

            fix.Raise();
            MoveTo(player, 10);
            // Entering after one rebuild shows stage 1 and the first trail, upgrades the shield
            // once and takes the camera from the brain for the pan.
            Assert.Equal(new[] { false, true, false, false, true, false }, Shown());
            Assert.Equal((1, false), (upgrades, brain.enabled));
            Frames(25, 0.1f);
            Assert.Equal(views[0].transform.position, cam.transform.position);
            // By 4.5 s the pan has moved on to the first fairy-circle view; the brain returns by
            // 5.7 s.
            Frames(20, 0.1f);
            Assert.Equal((views[3].transform.position, false), (cam.transform.position, brain.enabled));
            Frames(12, 0.1f);
            Assert.True(brain.enabled);
            MoveTo(player, 5);
            MoveTo(player, 10);
            // A second visit repeats nothing: still one upgrade and the brain left on.
            Assert.Equal((1, true), (upgrades, brain.enabled));
            Assert.Equal(new[] { TutorialUIManager.TutorialSubtitle.Sanctuary, TutorialUIManager.TutorialSubtitle.FairyCircles }, subs);
        }

        [Fact]
        public void CollectablesAreCountedShownFadingAndEndTheGameOnlyWithThreeRuins()
        {
            var manager = Level();
            var totals = Heard(shards, a => ((EvilShardsPickedUpArgs)a).NumberOfPickedUp);
            var icons = Enumerable.Range(0, 6).Select(i => At("icon", 0).AddComponent<Image>()).ToArray();
            Make<CollectablesUI>("ui", null, ("listened", shards), ("background1", icons[0]), ("innerLight1", icons[1]),
                ("background2", icons[2]), ("innerLight2", icons[3]), ("background3", icons[4]), ("innerLight3", icons[5]));
            // One raise without arguments and one with PickedupArgs(1) each add one, giving totals
            // 1 and 2.
            collect.Raise();
            collect.Raise(new PickedupArgs(1));
            Frames(20, 0.1f);
            Assert.Equal(new[] { 1, 2 }, totals);
            var (green, black) = (new Color(0, 1, 0, 0.5f), new Color(0, 0, 0, 0.5f));
            // Two collected items light the first two icon pairs green while the third pair stays
            // black, all at half alpha.
            Assert.All(icons.Zip(new[] { green, green, green, green, black, black }), p => Assert.True(p.First.color == p.Second));
            Frames(21, 0.1f);
            // By 4.1 s the first background has faded out.
            Assert.True(icons[0].color.a <= 0);

            // EndGame is false here and true only after a third collectable and three rebuilt
            // ruins; the collectables subtitle shows once over all three pickups.
            Assert.False(manager.EndGame());
            collect.Raise();
            for (int i = 0; i < 3; i++) manager.RuinRebuilt();
            Assert.True(manager.EndGame());
            Assert.Equal(new[] { TutorialUIManager.TutorialSubtitle.Collectables }, subs);
        }

        [Fact]
        public void SanctuaryBuiltFromSaveWaitsForAnotherRuinBeforeItsNextStage()
        {
            var manager = Level();
            var player = Player(5);
            Engine.Frame(0.1f);
            // Restoring two rebuilt ruins shows stage 2 and both trails at once, and the next
            // entry starts no pan and no upgrade.
            manager.SetRuinRebuilt(2);
            Assert.Equal(new[] { false, false, true, false, true, true }, Shown());
            MoveTo(player, 10);
            Assert.Equal((true, 0), (brain.enabled, upgrades));

            MoveTo(player, 5);
            manager.RuinRebuilt();
            MoveTo(player, 10);
            // One more rebuild moves to stage 3 on entry and starts the pan, still without an
            // upgrade.
            Assert.Equal(new[] { false, false, false, true, true, true }, Shown());
            Assert.Equal((false, 0), (brain.enabled, upgrades));
        }
    }
}
