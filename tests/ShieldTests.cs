/*
 * Checks shield emission and material changes through four renderers (three rings, then the body)
 * that start out sharing a "start" material, and reads each renderer's _emissionPower back with
 * Power. The first test lights tiers via a light event routed through an EventResponder, blinks
 * via a second event, and walks the silver-then-gold upgrade path. The second test enables a
 * BlinkShield on a ShieldCutscene and follows the rings' power frame by frame.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Traces.Tests
{
    public class ShieldTests : EngineTest
    {
        /// <summary>
        /// Returns renderers in the order ring0, ring1, ring2, body, so Power arrays list the rings
        /// first and the body last.
        /// </summary>
        private static Renderer[] Parts(out GameObject body, out GameObject[] rings)
        {
            var start = new Material(Shader.Find("Shield")) { name = "start" };
            rings = Enumerable.Range(0, 3).Select(i => new GameObject("ring" + i)).ToArray();
            body = new GameObject("body");
            return rings.Append(body).Select(go => { var r = go.AddComponent<Renderer>(); r.sharedMaterial = start; return r; }).ToArray();
        }

        /// <summary>
        /// Reads material rather than sharedMaterial, so each renderer reports its own emission
        /// value.
        /// </summary>
        private static float[] Power(Renderer[] rends) => rends.Select(r => r.material.GetFloat("_emissionPower")).ToArray();

        [Fact]
        public void ShieldLightsTierRingsBlinksAndUpgradesToGold()
        {
            GameEvent light = Event(), blink = Event();
            var rends = Parts(out var body, out var rings);
            Material silver = new Material(Shader.Find("Shield")) { name = "silver" }, gold = new Material(silver) { name = "gold" };
            var shield = Make<Shield>(null, null, ("listened", blink), ("shield", body), ("shieldRings", rings), ("silverMaterial", silver), ("goldMaterial", gold));
            var response = new ArgEvent();
            response.AddListener(shield.LightShield);
            Make<EventResponder>(null, null, ("listened", light), ("response", response));
            Engine.Frame();

            light.Raise(new LightShieldArgs(2));
            // Tier 2 gives 15 to the first two rings and leaves the third ring and the body at 0.
            Assert.Equal(new[] { 15f, 15f, 0f, 0f }, Power(rends));
            blink.Raise();
            // After a quarter second of blinking every renderer reads 93.75, and after another
            // quarter second the tier pattern returns.
            Engine.Frame(0.25f);
            Assert.Equal(new[] { 93.75f, 93.75f, 93.75f, 93.75f }, Power(rends));
            Engine.Frame(0.25f);
            Assert.Equal(new[] { 15f, 15f, 0f, 0f }, Power(rends));
            light.Raise(new LightShieldArgs(0));
            Assert.Equal(new float[4], Power(rends));

            // The first upgrade applies silver, and every later upgrade applies gold.
            foreach (var expected in new[] { "silver", "gold", "gold" })
            {
                shield.UpgradeShield();
                Assert.All(rends, r => Assert.Equal(expected, r.sharedMaterial.name));
            }
        }

        [Fact]
        public void EnabledBlinkShieldBlinksTheCutsceneRingsBySpeedPowerAndCount()
        {
            var rends = Parts(out var body, out var rings);
            var cutscene = Make<ShieldCutscene>(null, null, ("shield", body), ("shieldRings", rings));
            var blinker = new GameObject("blink");
            blinker.SetActive(false);
            // The string carries three comma-separated values. Because the blinker is still
            // inactive, the first frame leaves every ring dark.
            Make<BlinkShield>(null, blinker, ("unusedShield", cutscene.gameObject), ("blinkShieldInput", "2.0,5,3"));
            Engine.Frame(0.25f);
            Assert.Equal(new[] { 0f, 0f, 0f }, Power(rends).Take(3));

            var culture = CultureInfo.CurrentCulture;
            // Activation happens under German culture, where a comma is the decimal separator. The
            // expectations below still read the values as 2.0, 5 and 3, and the culture is
            // restored right after.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            blinker.SetActive(true);
            CultureInfo.CurrentCulture = culture;
            Engine.Frame(0.25f);
            // Over two quarter-second frames the rings reach 3 and then 5, while the body stays at
            // 0.
            Assert.Equal(new[] { 3f, 3f, 3f, 0f }, Power(rends));
            Engine.Frame(0.25f);
            Assert.Equal(new[] { 5f, 5f, 5f, 0f }, Power(rends));
            // After ten more frames the rings sit at 1, and one frame later everything is zero.
            Frames(10, 0.25f);
            Assert.Equal(new[] { 1f, 1f, 1f }, Power(rends).Take(3));
            Engine.Frame(0.25f);
            Assert.Equal(new float[4], Power(rends));
        }
    }
}
