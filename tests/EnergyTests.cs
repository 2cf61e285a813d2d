/*
 * Checks energy pickups, the shield pickup, and the ring display that shows collected energy and a
 * shrine's price. EnergySceneTest supplies a tagged player with a collider and a gravity-free
 * rigidbody at (0, 0, -10), trigger objects with colliders, and a ring display. The display's
 * seven ring images are handed back so tests can read fill amounts and colours. Record keeps every
 * argument an event raises, optionally passing each one to a callback first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    public abstract class EnergySceneTest : EngineTest
    {
        protected static GameObject Player()
        {
            var go = new GameObject("Player") { tag = "Player" };
            go.transform.position = new Vector3(0, 0, -10);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>().useGravity = false;
            return go;
        }

        protected static T Trigger<T>(string name, Vector3 at, params (string, object)[] fields) where T : Component
        {
            var go = new GameObject(name);
            go.transform.position = at;
            go.AddComponent<BoxCollider>();
            return Make<T>(null, go, fields);
        }

        protected static Image Img(bool enabled = true)
        {
            var image = new GameObject("image", typeof(RectTransform)).AddComponent<Image>();
            image.enabled = enabled;
            return image;
        }

        protected static List<EventArgs> Record(GameEvent raised, Action<EventArgs> also = null) =>
            Heard(raised, a => { also?.Invoke(a); return a; });

        /// <summary>Rings: acquired 1-4, then required 1-3.</summary>
        protected static EnergyRequiredDisplay Display(GameEvent required, GameEvent light, GameEvent spend, out Image[] rings, out GameObject ui)
        {
            ui = new GameObject("shieldUI");
            rings = Enumerable.Range(0, 7).Select(_ => Img()).ToArray();
            var fields = new List<(string, object)> { ("listened", required), ("lightShield", light), ("spendEnergyEvent", spend),
                ("shieldUI", ui), ("colorAvailable", Color.green), ("colorUnavailable", Color.red), ("alphaFadeSpeed", 0.5f),
                ("maxAlpha", 1f), ("imageScaleDefault", 1f), ("imageScaleNearTemple", 2f), ("scaleAcceleration", 0.01f), ("scaleSpeedDrag", 0.9f), ("scaleSpeedDecreaseMax", -0.1f) };
            // The first four images go to the fields acquiredEnergyRing1 to 4 and the last three
            // to recuiredEnergyRing1 to 3, with the field names used as written.
            for (int i = 0; i < 7; i++) fields.Add((i < 4 ? "acquiredEnergyRing" + (i + 1) : "recuiredEnergyRing" + (i - 3), rings[i]));
            return Make<EnergyRequiredDisplay>(null, new GameObject("display", typeof(RectTransform)), fields.ToArray());
        }
    }

    public class EnergyTests : EnergySceneTest
    {
        [Fact]
        public void TouchedPickupSendsEnergyToShieldAndDisplay()
        {
            GameEvent picked = Event(), light = Event(), shieldPicked = Event();
            var tracker = ScriptableObject.CreateInstance<LevelProgressTracker>();
            // The tracker already holds a pickup before PickupDebug is made, and the first frame
            // is expected to leave its list empty.
            tracker.PickUp(3);
            Make<PickupDebug>(null, null, ("lptList", new List<LevelProgressTracker> { tracker }));
            var player = Player();
            var shieldMesh = new GameObject("shield").transform;
            shieldMesh.SetParent(player.transform);
            Make<AnimStateController>(null, player, ("listened", Event()), ("springFollowPoint", player.transform), ("shieldMesh", shieldMesh));
            var pickup = new GameObject("pickup");
            pickup.transform.position = new Vector3(4, 0, 0);
            pickup.AddComponent<BoxCollider>();
            var emitter = new GameObject("emitter");
            emitter.transform.SetParent(pickup.transform, false);
            var energy = new GameObject("energy").AddComponent<ParticleSystem>();
            energy.transform.SetParent(emitter.transform, false);
            // The particle system sits under an emitter under the pickup. Since the emitter stays
            // active in the hierarchy after the pickup is hidden, it can no longer be a child of
            // the pickup by then.
            Make<Pickupable>(null, pickup, ("ID", 7), ("energyEmitter", Make<EnergyEmitter>(null, emitter, ("energy", energy))), ("tracker", tracker), ("pickupEvent", picked));
            var display = Display(Event(), light, Event(), out var rings, out var shieldUI);
            Make<UiEnergyReceiver>(null, null, ("listened", picked), ("energyRequiredDisplay", display));
            var tiers = Record(light);
            var shieldPickup = Trigger<PickupShield>("shieldPickup", new Vector3(0, 0, 8), ("pickupShieldEvent", shieldPicked));
            shieldPickup.GetComponent<Collider>().isTrigger = true;
            int shieldRaised = 0;
            shieldPicked.OnRaised += () => shieldRaised++;

            Engine.Frame(0.25f);
            Assert.Empty(tracker.GetPickedUpList());
            Assert.False(shieldUI.activeSelf);
            // Moving the player onto the pickup at (4, 0, 0) records ID 7 and hides the pickup. It
            // also sets the energy to 1 with the first ring full and shows the shield UI. The
            // light-shield tiers heard so far are 0 and 1.
            player.transform.position = new Vector3(4, 0, 0);
            shieldMesh.position = new Vector3(4, 2, 0);
            Engine.Frame(0.25f);

            Assert.Equal(new[] { 7 }, tracker.GetPickedUpList());
            Assert.False(pickup.activeSelf);
            Assert.True(emitter.activeInHierarchy && energy.isPlaying);
            Assert.Equal((1, true, 1f, 0f), (display.GetEnergy(), shieldUI.activeSelf, rings[0].fillAmount, rings[1].fillAmount));
            Assert.Equal(new[] { 0, 1 }, tiers.Select(a => ((LightShieldArgs)a).Rings));
            // The energy travels toward the shield mesh at (4, 2, 0). It is at y = 1.5 after 0.5
            // s, and after 0.75 s it has arrived and stopped, and its emitter is destroyed.
            Frames(2, 0.25f);
            Assert.Equal(new Vector3(4, 1.5f, 0), energy.transform.position);
            Engine.Frame(0.25f);
            Assert.True(emitter == null && !energy.isPlaying);
            Assert.Equal(new Vector3(4, 2, 0), energy.transform.position);

            // The shield pickup at z = 8 is a trigger: touching it raises its event once, hides
            // it, and posts the pickup sound with the pickup object.
            player.transform.position = new Vector3(0, 0, 8);
            Frames(2);
            Assert.Equal((1, false), (shieldRaised, shieldPickup.gameObject.activeSelf));
            Assert.Contains("PostEvent(Player_Pickup_Shield, shieldPickup)", AkSoundEngine.Calls);
        }

        [Fact]
        public void RingsAndTiersFollowTheEnergyAndTheShrinePrice()
        {
            GameEvent required = Event(), light = Event();
            var display = Display(required, light, Event(), out var rings, out _);
            var tiers = Record(light);
            Engine.Frame();
            // Each pair is an energy and the expected fill of the fourth acquired ring. The first
            // three rings become full at 1, 4 and 10 energy, and 15 fills a third of the fourth.
            // The tiers heard are 0 from the first frame, then 1, 2, 3 and 3.
            foreach (var (energy, fourth) in new[] { (1, 0f), (4, 0f), (10, 0f), (15, 1 / 3f) })
            {
                display.SetEnergy(energy);
                Frames(2);
                Assert.Equal(new[] { 1f, energy >= 4 ? 1f : 0f, energy >= 10 ? 1f : 0f, fourth }, rings.Take(4).Select(r => r.fillAmount));
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 3 }, tiers.Select(a => ((LightShieldArgs)a).Rings));

            // With energy 4 and a price of 6, the display grows to the near-temple scale of 2 over
            // 200 frames. The price rings then read full, full and a third, and the first is red
            // for unavailable. Adding 2 energy reaches the price, which turns them green, and
            // their alpha keeps changing between frames.
            display.SetEnergy(4);
            required.Raise(new RequiredEnergyArgs(6));
            Frames(200);
            Assert.Equal(new Vector3(2, 2, 2), display.transform.localScale);
            Assert.Equal(new[] { 1f, 1f, 0.3334f }, rings.Skip(4).Select(r => r.fillAmount));
            Assert.Equal((1f, 0f), (rings[4].color.r, rings[4].color.g));
            display.AddEnergy(2);
            Frames(2);
            Assert.Equal((0f, 1f), (rings[6].color.r, rings[6].color.g));
            float alpha = rings[6].color.a;
            Engine.Frame();
            Assert.NotEqual(alpha, rings[6].color.a);

            // A negative price brings the scale back to 1 and empties the price rings.
            required.Raise(new RequiredEnergyArgs(-1));
            Frames(200);
            Assert.Equal(Vector3.one, display.transform.localScale);
            Assert.Equal(new[] { 0f, 0f, 0f }, rings.Skip(4).Select(r => r.fillAmount));
        }
    }
}
