/*
 * Tests CharacterStateManager and the components that answer it. Inputs raised on one GameEvent
 * become states raised on another, state listeners run their enter and exit events, and
 * CharacterIsGrounded turns the player's height above ground into Fall, Land and LandHard inputs.
 * The other player tests share the static helpers here: Box and Ground build colliders, Player
 * adds the capsule and ground detection, Manager adds the state manager with debug keys W, S and
 * G, and States records each state raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Traces.CharacterState;
using In = Traces.CharacterStateManager.Input;

namespace Traces.Tests
{
    public class CharacterStateTests : EngineTest
    {
        internal static GameObject Box(string name, Vector3 position, Vector3 size, int layer = 8)
        {
            var box = new GameObject(name) { layer = layer };
            box.AddComponent<BoxCollider>().size = size;
            box.transform.position = position;
            return box;
        }

        /// <summary>
        /// A 20 by 1 by 20 box centred at y = -0.5, so its top is at y = 0 and it spans x from -10
        /// to 10.
        /// </summary>
        internal static GameObject Ground() => Box("ground", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));

        /// <summary>An inactive player at the height with its capsule and ground detection (ground on layer 8).</summary>
        internal static GameObject Player(float height, GameEvent input, GameEvent state, int surfLayer = 8)
        {
            var player = new GameObject("player");
            player.SetActive(false);
            player.transform.position = new Vector3(0, height, 0);
            player.AddComponent<CapsuleCollider>().radius = 0.3f;
            // 256 is 1 << 8, so the walk mask is layer 8. surfLayer sets the surf mask separately,
            // which lets a test put surf ground on a layer of its own.
            Make<global::CharacterIsGrounded>(null, player, ("listened", state), ("inputEvent", input), ("rayPosition", player.transform),
                ("surfMask", (LayerMask)(1 << surfLayer)), ("walkMask", (LayerMask)256), ("groundedDistanceThreshold", 0.5f),
                ("airborneDistanceThreshold", 0.8f), ("minVelocityDie", -0.3f), ("rayRange", 10f));
            return player;
        }

        internal static CharacterStateManager Manager(GameObject player, GameEvent input, GameEvent state, bool surf, bool glide) =>
            Make<CharacterStateManager>(null, player, ("listened", input), ("characterState", state), ("playerObject", player),
                ("surfingUnlocked", surf), ("glidingUnlocked", glide), ("debugWalkKey", KeyCode.W), ("debugSurfingKey", KeyCode.S), ("debugGlidingKey", KeyCode.G));

        internal static List<CharacterState> States(GameEvent e) => Heard(e, a => ((CharacterStateArgs)a).State);

        internal static UnityEvent Log(List<string> log, string line)
        {
            var e = new UnityEvent();
            e.AddListener(() => log.Add(line));
            return e;
        }

        private static StateResponse Response(CharacterState state, List<string> log)
        {
            var response = new StateResponse();
            // StateResponse keeps its state and both events in non-public instance fields, so they
            // are set by reflection. Each response logs "in" and "out" followed by its state.
            foreach (var (field, value) in new (string, object)[] { ("state", state), ("OnStateEnter", Log(log, "in " + state)), ("OnStateExit", Log(log, "out " + state)) })
                typeof(StateResponse).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(response, value);
            return response;
        }

        private static void Raise(GameEvent input, params In[] inputs)
        {
            foreach (var i in inputs) input.Raise(new CharacterInputArgs(i));
        }

        [Fact]
        public void InputsBecomeStatesThatTheirListenersAnswer()
        {
            GameEvent input = Event(), state = Event(), respawn = Event();
            var states = States(state);
            var respawns = Heard(respawn, a => ((SpawnPointArgs)a).Respawn);
            var log = new List<string>();
            Ground();
            var player = Player(3, input, state);
            Manager(player, input, state, true, true);
            Make<CharacterStateTransition>(null, player, ("listened", state), ("targetState", Gliding), ("OnStateEnter", Log(log, "glide")), ("OnStateExit", Log(log, "glided")));
            // Falling is listed twice, yet the log shows only one entry and one exit for each
            // stretch of Falling.
            Make<CharacterStateResponse>(null, player, ("listened", state), ("transitions", new[] { Response(Falling, log), Response(Gliding, log), Response(Falling, log) }));
            Make<DeathHandler>(null, player, ("respawnEvent", respawn), ("characterStateEvent", state));
            player.SetActive(true);

            Frames(1);
            // From Falling, ShieldDown starts surfing, ShieldUp starts gliding and a second
            // ShieldUp returns to falling.
            Raise(input, In.ShieldDown, In.ShieldUp, In.ShieldUp);
            player.transform.position = new Vector3(0, 0.4f, 0);
            Frames(1);
            player.SendMessage("FireDyingEvent");
            player.SendMessage("FireRespawnEvent");

            Assert.Equal(new[] { Falling, Surfing, Gliding, Falling, Dying, Respawning }, states);
            // On entering Gliding, the transition's "glide" is logged before the response's "in
            // Gliding"; on leaving, "glided" is logged before "out Gliding".
            Assert.Equal(new[] { "in Falling", "out Falling", "glide", "in Gliding", "glided", "out Gliding", "in Falling", "out Falling" }, log);
            Assert.Equal(new[] { true }, respawns);
        }

        [Fact]
        public void EachInputActsOnlyFromItsListedStatesAndChangesAreRaisedOnce()
        {
            GameEvent input = Event(), state = Event();
            var states = States(state);
            Ground();
            var player = Player(0.4f, input, state);
            var manager = Manager(player, input, state, false, true);
            player.SetActive(true);
            Frames(1);
            var rules = new (CharacterState from, In input, CharacterState to)[]
            {
                (Walking, In.ShieldDown, Walking), (Surfing, In.ShieldUp, Surfing), (Gliding, In.ShieldUp, Falling),
                (Walking, In.Wreck, Walking), (Gliding, In.Wreck, Wrecking), (Surfing, In.Fall, Surfing), (Walking, In.Fall, Falling),
                (Surfing, In.Land, Surfing), (Wrecking, In.Land, Walking), (Walking, In.LandHard, Walking), (Surfing, In.LandHard, Dying),
                (Respawning, In.Die, Dying), (Dying, In.Respawn, Respawning), (Dying, In.Walk, Walking), (Walking, In.Walk, Walking),
            };
            foreach (var rule in rules)
            {
                // The state is set directly so each rule starts from its own state. With surfing
                // locked, ShieldDown keeps Walking. Results that leave the state unchanged raise
                // nothing, so only the eight rules that change the state show up in states.
                manager.currentState = rule.from;
                Raise(input, rule.input);
                Assert.Equal(rule.to, manager.currentState);
            }
            Assert.Equal(rules.Where(r => r.from != r.to).Select(r => r.to), states);

            // After the rules, surfing is unlocked. The three ShieldDown inputs, one from Dying
            // and two from Wrecking, raise Surfing and then Walking.
            manager.ToggleSurfing(true);
            manager.currentState = Dying;
            Raise(input, In.ShieldDown);
            manager.currentState = Wrecking;
            Raise(input, In.ShieldDown, In.ShieldDown);
            // G is held while debugMode is off and raises nothing. Once debugMode is on, S gives
            // Surfing, but G only gives Gliding after it is released and pressed again.
            Input.SetKey(KeyCode.G, true);
            Frames(1);
            Engine.Set(manager, "debugMode", true);
            manager.currentState = Dying;
            Input.SetKey(KeyCode.S, true);
            Frames(1);
            Input.SetKey(KeyCode.G, false);
            Frames(1);
            Input.SetKey(KeyCode.G, true);
            Frames(1);
            Assert.Equal(new[] { Surfing, Walking, Surfing, Gliding }, states.Skip(8));
        }

        [Fact]
        public void FallingBodyRaisesFallThenLandsAsTheStateManagerHears()
        {
            GameEvent input = Event(), state = Event();
            var inputs = Heard(input, a => ((CharacterInputArgs)a).Input);
            var states = States(state);
            Ground();
            var player = Player(1.5f, input, state);
            player.AddComponent<Rigidbody>();
            Manager(player, input, state, false, false);
            player.SetActive(true);

            // Twenty-four frames let the body fall from 1.5 onto the ground, which raises Fall
            // once and Land once.
            Frames(24);

            Assert.Equal(new[] { In.Fall, In.Land }, inputs);
            Assert.Equal(new[] { Falling, Walking }, states);
        }

        [Fact]
        public void LandsHardOnABigDropFallsOnceOffADeepEdgeAndNeverWhileGliding()
        {
            GameEvent input = Event(), state = Event();
            var inputs = Heard(input, a => ((CharacterInputArgs)a).Input);
            var walk = Ground();
            // A surf box on layer 9 below the ground, matching this player's surf mask, while its
            // walk mask stays on layer 8.
            var surf = Box("surf", new Vector3(0, -2, 0), Vector3.one, 9);
            var player = Player(0.4f, input, state, 9);
            var grounded = player.GetComponent<global::CharacterIsGrounded>();
            player.SetActive(true);
            void At(float x, float y, int frames = 1)
            {
                player.transform.position = new Vector3(x, y, 0);
                Frames(frames);
            }

            At(0, 0.4f);
            // At a height of 0.4 the ray reaches the surf box below the ground, while the sphere
            // touches the walk ground.
            Assert.Equal((surf, walk), (grounded.GetRayHit().collider.gameObject, grounded.GetSphereHit().collider.gameObject));
            // A height of 0.6 lies between the 0.5 grounded and 0.8 airborne thresholds and raises
            // nothing. At 3 the body raises Fall, and dropping from there back to 0.4 raises
            // LandHard.
            At(0, 0.6f);
            At(0, 3, 2);
            At(0, 0.4f);
            // x = 100 lies past the ground's edge at 10. Two frames there raise Fall only once,
            // and returning raises Land.
            At(100, 0.4f, 2);
            At(0, 0.4f);
            // While Gliding, being 3 above the ground raises no Fall, yet isGrounded still reads
            // false.
            state.Raise(new CharacterStateArgs(Gliding));
            At(0, 3);

            Assert.Equal(new[] { In.Fall, In.LandHard, In.Fall, In.Land }, inputs);
            Assert.False(grounded.isGrounded);
        }
    }
}
