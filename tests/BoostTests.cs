/*
 * Tests the speed-boost chain from end to end: a shrine that sells a boost for energy, taps and
 * fairy circles that spawn pooled boosts, the cooldown meters of the boost display, and
 * overlapping boosts adding into one shared speed value. The helpers build each piece by setting
 * its serialized fields by name. Pool puts an inactive SpeedBoost prefab behind an ObjectPool,
 * Boosts wires three backgrounds and three meters into a BoostDisplay, and Responder routes a
 * GameEvent to a method. Time passes only through Engine.Frame and Frames, so each assertion
 * depends on the seconds run before it.
 */
using System;
using System.Linq;
using Traces.SaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    public class BoostTests : EnergySceneTest
    {
        /// <summary>
        /// count is the number of copies the pool holds, cooldown is each boost's cooldownTime, and
        /// shared is the SharedFloat that every copy writes its speed into.
        /// </summary>
        private static ObjectPool Pool(int count, float cooldown, float endValue, out SharedFloat shared)
        {
            shared = ScriptableObject.CreateInstance<SharedFloat>();
            var prefab = new GameObject("boost");
            prefab.SetActive(false);
            var decay = new AnimationCurve(new Keyframe(0, 1, endValue - 1, endValue - 1), new Keyframe(1, endValue, endValue - 1, endValue - 1));
            Make<SpeedBoost>(null, prefab, ("speedDecay", decay), ("startSpeedBoost", 10f), ("speedBoost", shared), ("cooldownTime", cooldown));
            return Make<ObjectPool>(null, null, ("prefab", prefab), ("count", count));
        }

        /// <summary>
        /// The meters are built inactive with a one-second cooldown. The shrine test shows the
        /// display activating the first of them when a boost is unlocked.
        /// </summary>
        private static BoostDisplay Boosts(out Image[] backs, out BoostMeter[] meters)
        {
            backs = Enumerable.Range(0, 3).Select(_ => Img(false)).ToArray();
            meters = Enumerable.Range(0, 3).Select(_ => Meter(false, 1, out Image[] _)).ToArray();
            return Make<BoostDisplay>(null, null, ("boostBackground1", backs[0]), ("boostBackground2", backs[1]), ("boostBackground3", backs[2]),
                ("boostMeter1", meters[0].gameObject), ("boostMeter2", meters[1].gameObject), ("boostMeter3", meters[2].gameObject));
        }

        /// <summary>
        /// parts holds the on light, the off light and the ring, in that order. The ring scales
        /// from 1 to 2 and fades in from alpha 0 to 1 over cooldown seconds.
        /// </summary>
        private static BoostMeter Meter(bool active, float cooldown, out Image[] parts)
        {
            var go = new GameObject("meter");
            go.SetActive(active);
            parts = new[] { Img(), Img(), Img() };
            return Make<BoostMeter>(null, go, ("centerLightOn", parts[0]), ("centerLightOff", parts[1]), ("ring", parts[2]), ("cooldownTime", cooldown),
                ("startScale", 1f), ("endScale", 2f), ("startAlpha", 0f), ("endAlpha", 1f));
        }

        /// <summary>
        /// Each call adds an EventResponder that runs act whenever raised is raised, discarding the
        /// event's argument.
        /// </summary>
        private static void Responder(GameEvent raised, Action act)
        {
            var response = new ArgEvent();
            response.AddListener(_ => act());
            Make<EventResponder>(null, null, ("listened", raised), ("response", response));
        }

        /// <summary>
        /// Holds the left button at (1500, 500) for one frame, then releases it and runs another
        /// frame, so the press and the release each get a frame of their own.
        /// </summary>
        private static void Tap()
        {
            Input.mousePosition = new Vector3(1500, 500, 0);
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMouseButton(0, false);
            Frames(1);
        }

        [Fact]
        public void ShrineSellsOneBoostForEnoughEnergy()
        {
            GameEvent required = Event(), spend = Event(), unlock = Event();
            var display = Display(required, Event(), spend, out var rings, out _);
            var boosts = Boosts(out var backs, out var meters);
            Responder(unlock, boosts.UnlockBoost);
            // The pool starts with no copies. After the sale, Spawn returns one boost and a second
            // Spawn returns null, so the sale added exactly one copy.
            var pool = Pool(0, 1, 0, out _);
            var player = Player();
            var tap = Make<SpeedBoostOnTap>(null, player, ("listened", Event()), ("speedBoostEvent", Event()));
            Trigger<BuyBoost>("shrine", new Vector3(5, 0, 0), ("listened", spend), ("price", 3), ("requiredEnergyEvent", required),
                ("boostUnlockEvent", unlock), ("objPool", pool), ("speedBoostOnTap", tap));
            Engine.Frame();
            // The player is still at the origin, away from the shrine at x = 5, so Buy takes
            // nothing.
            display.AddEnergy(5);
            display.Buy();
            Assert.Equal(5, display.GetEnergy());

            player.transform.position = new Vector3(5, 0, 0);
            display.SetEnergy(2);
            Frames(2);
            // Skip(4) keeps only the rings after the first four that Display hands back. Their
            // fill levels are read while 2 energy is held against a price of 3.
            Assert.Equal(new[] { 1f, 0.6666f, 0f }, rings.Skip(4).Select(r => r.fillAmount));
            // 2 is below the price of 3, so nothing is spent, tapping stays off and the first
            // background stays hidden.
            display.Buy();
            Assert.Equal((2, false, false), (display.GetEnergy(), tap.enabled, backs[0].enabled));
            display.AddEnergy(2);
            // 4 - 3 leaves 1 energy. The sale turns tapping on, shows all three backgrounds and
            // activates only the first meter.
            display.Buy();
            Assert.Equal((1, true), (display.GetEnergy(), tap.enabled));
            Assert.True(backs.All(b => b.enabled) && meters[0].gameObject.activeSelf && !meters[1].gameObject.activeSelf);
            var boost = pool.Spawn();
            Assert.True(boost != null && pool.Spawn() == null);
            boost.Recycle();

            // A second purchase is refused even with 6 energy, so this shrine sells only once.
            // Leaving it keeps the second meter inactive, and only one shrine-enter sound is
            // posted.
            display.AddEnergy(5);
            display.Buy();
            player.transform.position = Vector3.zero;
            Frames(2);
            Assert.Equal((6, false), (display.GetEnergy(), meters[1].gameObject.activeSelf));
            Assert.Equal(new[] { "PostEvent(SFX_Shrine_Enter, shrine)" }, AkSoundEngine.Calls.Where(c => c.Contains("Shrine")));
        }

        [Fact]
        public void TapOrFairyCircleSpawnsAPooledBoostThatDecays()
        {
            GameEvent input = Event(), boost = Event(), started = Event(), subtitle = Event();
            // One pooled copy with cooldown 2 and a curve from 1 to 0, so the shared speed is 10 *
            // (1 - age) until age 1.
            var pool = Pool(1, 2, 0, out var shared);
            Make<SpeedBoostSpawner>(null, null, ("listened", boost), ("boostPool", pool), ("onSpeedBoostStart", started));
            var boosts = Boosts(out _, out var meters);
            Responder(started, boosts.UseBoost);
            var starts = Heard(started, a => a);
            var subtitles = Record(subtitle);
            var player = Player();
            var tap = Make<SpeedBoostOnTap>(null, player, ("listened", input), ("speedBoostEvent", boost));
            Make<TapInput>(null, null, ("inputEvent", input));
            var saver = Make<UISaver>(null, null, ("listened", Event()));
            Make<SpeedBoostOnTrigger>(null, player, ("speedBoostEvent", boost), ("tutorialSubtitle", subtitle), ("saveScript", saver));
            var circle = new GameObject("circle") { tag = "SpeedBoost" };
            circle.transform.position = new Vector3(5, 0, 0);
            circle.AddComponent<BoxCollider>().isTrigger = true;
            boosts.UnlockBoost();
            // Tapping is still disabled at this point, so this tap spawns nothing even though a
            // boost is unlocked.
            Tap();
            Assert.Equal(0f, shared.Value);

            tap.enabled = true;
            Frames(50);
            Tap();
            Assert.Equal(10f, shared.Value);
            Assert.False(meters[0].CooledDown());
            Engine.Frame(0.5f);
            // Half a second along the 1-to-0 curve gives 10 * 0.5 = 5.
            Assert.Equal(5f, shared.Value);
            Engine.Frame(0.5f);
            Tap(); // every copy is out: no boost, no start event, no meter spent
            Assert.Equal((1, true), (starts.Count, meters[0].CooledDown()));
            // Two more half-second frames bring the boost to age 2.0: its value is 0 but its clone
            // is still found. One frame later, at age 2.5, it is no longer found and the
            // one-second meter reads cooled down.
            Frames(2, 0.5f);
            Assert.Equal((0f, true), (shared.Value, GameObject.Find("boost(Clone)") != null));
            Engine.Frame(0.5f);
            Assert.True(GameObject.Find("boost(Clone)") == null && meters[0].CooledDown());

            // Standing in the fairy circle at x = 5 spawns the same copy again and spends the
            // meter, and after 2.5 s the player steps away. Doing this twice shows that the boost
            // comes back on each visit while the tutorial subtitle is raised, and saved, only
            // once.
            for (int i = 0; i < 2; i++)
            {
                player.transform.position = new Vector3(5, 0, 0);
                Engine.Frame(0.5f);
                Assert.Equal((5f, false), (shared.Value, meters[0].CooledDown()));
                Frames(4, 0.5f);
                player.transform.position = Vector3.zero;
                Engine.Frame();
            }
            Assert.Equal(0f, shared.Value);
            Assert.Equal(TutorialUIManager.TutorialSubtitle.FairyCircleBoost, ((TutorialSubtitleArgs)Assert.Single(subtitles)).tutorialSubtitle);
            Assert.True(saver.getSubtitle(UISaver.SubtitleSave.FairyCircleBoost));
        }

        [Fact]
        public void MeterLightsWhenItsCountdownReachesZero()
        {
            var meter = Meter(true, 5, out var parts);
            bool[] shown() => parts.Select(p => p.enabled).ToArray();
            // Nine half-second frames make 4.5 of the 5 cooldown seconds, a progress of 0.9. That
            // gives a ring scale of 1 + 0.9 * (2 - 1) = 1.9 and an alpha of 0.9, with the off
            // light and the ring shown and the on light hidden.
            Frames(9, 0.5f);
            Assert.Equal(new[] { false, true, true }, shown());
            Assert.False(meter.CooledDown());
            Assert.Equal(1.9, parts[2].transform.localScale.x, 4);
            Assert.Equal(0.9, parts[2].color.a, 4);
            // The tenth frame reaches 5 s, and the on light replaces the other two.
            Engine.Frame(0.5f);
            Assert.Equal(new[] { true, false, false }, shown());
            Assert.True(meter.CooledDown());
            // ResetCooldown restores the start state at once, with no frame run: scale 1, alpha 0,
            // off light and ring shown.
            meter.ResetCooldown();
            Assert.Equal(new[] { false, true, true }, shown());
            Assert.False(meter.CooledDown());
            Assert.Equal((1f, 0f), (parts[2].transform.localScale.x, parts[2].color.a));
        }

        [Fact]
        public void OverlappingBoostsSumAndEachTakesBackItsShare()
        {
            // Two copies with cooldown 1.5 and a curve from 1 to 0.5, so each boost adds 10 * (1 -
            // 0.5 * age).
            var pool = Pool(2, 1.5f, 0.5f, out var shared);
            var first = pool.Spawn();
            var values = new[] { shared.Value, 0, 0, 0, 0, 0 };
            Engine.Frame(0.5f);
            values[1] = shared.Value;
            Assert.True(pool.Spawn() != first && pool.Spawn() == null);
            // Each values[i] is read before its frame. Traced: 10 at spawn; 7.5 after 0.5 s; 17.5
            // once the second copy adds its 10; 12.5 = 5 + 7.5; 5 when the first copy, at 1.5 s,
            // takes back its share; then 0 when the second copy does the same. The third Spawn
            // above gives null because both copies are out.
            for (int i = 2; i < 6; i++)
            {
                values[i] = shared.Value;
                Engine.Frame(0.5f);
            }
            Assert.Equal(new[] { 10f, 7.5f, 17.5f, 12.5f, 5f, 0f }, values);
            Assert.Null(GameObject.Find("boost(Clone)"));
        }
    }
}
