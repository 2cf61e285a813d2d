/*
 * Checks the respawn chain: a checkpoint, a rock and a teleporter pad all raise the shared spawns
 * event, and CharacterRespawn or DeathHandler on a physics body act on it. Hit puts a body on one
 * spot for a frame and then parks it far away for a frame, so each call is a separate enter and
 * exit. One test traces the global dissolve value frame by frame around a death; the other records
 * which hits raise the event at all.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Traces.Tests.CharacterStateTests;

namespace Traces.Tests
{
    public class RespawnTests : EngineTest
    {
        private readonly GameEvent spawns = Event();

        /// <summary>
        /// Starts at x = -100, clear of every scene object, with gravity off so positions stay
        /// exactly as the tests set them.
        /// </summary>
        private static Rigidbody Body(string name, string tag)
        {
            var body = Box(name, new Vector3(-100, 0, 0), Vector3.one, 0).AddComponent<Rigidbody>();
            body.tag = tag;
            body.useGravity = false;
            return body;
        }

        private static SpawnPoint Spawn(Vector3 position, float yaw) =>
            new GameObject("spawn") { transform = { position = position, rotation = Quaternion.Euler(0, yaw, 0) } }.AddComponent<SpawnPoint>();

        private void Scene()
        {
            // Checkpoint at x = 5 that moves the spawn to (10, 1, 0) at yaw 90, rock at 20, pad at
            // 40.
            Make<ChangeSpawnPointOnTrigger>(null, Box("checkpoint", new Vector3(5, 0, 0), Vector3.one), ("newSpawnPoint", Spawn(new Vector3(10, 1, 0), 90)), ("spawnChanged", spawns));
            Make<Collidable>(null, Box("rock", new Vector3(20, 0, 0), Vector3.one), ("respawnEvent", spawns));
            Make<TeleporterPad>(null, Box("pad", new Vector3(40, 0, 0), Vector3.one), ("respawn", spawns));
        }

        private static void Hit(Rigidbody body, float x, float speed)
        {
            body.position = new Vector3(x, 0, 0);
            body.velocity = new Vector3(speed, 0, 0);
            Frames(1);
            body.position = new Vector3(-100, 0, 0);
            body.velocity = Vector3.zero;
            Frames(1);
        }

        [Fact]
        public void AHardHitDissolvesThePlayerAndBringsItBackAtTheLastCheckpoint()
        {
            var respawned = Event();
            var states = States(respawned);
            Make<InitializeSpawnPoint>("start", null, ("sp", Spawn(Vector3.zero, 0)), ("ge", spawns));
            Scene();
            var player = Body("player", "Player");
            Make<CharacterRespawn>(null, player.gameObject, ("listened", spawns), ("respawned", respawned), ("durationOfDissolving", 0.08f));
            Frames(1);
            // Passing the checkpoint first is why the later respawn lands at (10, 1, 0) with yaw
            // 90 rather than at the start point.
            Hit(player, 5, 0);

            var seen = new List<(float, bool)>();
            player.position = new Vector3(19.2f, 0, 0);
            player.velocity = new Vector3(12, 0, 0);
            for (int i = 0; i < 9; i++)
            {
                Frames(1);
                // Zeroing velocity after every frame leaves only the initial impact at speed 12 to
                // count.
                player.velocity = Vector3.zero;
                seen.Add((Shader.GetGlobalFloat("_dissolveAmount"), states.Count == 1));
            }

            // The value rises by 0.5 a frame from -0.5 to 1, the frame the respawned event first
            // fires, then falls back to -1 and stays there.
            Assert.Equal(new[] { (-0.5f, false), (0f, false), (0.5f, false), (1f, true), (0.5f, true), (0f, true), (-0.5f, true), (-1f, true), (-1f, true) }, seen);
            Assert.Equal((new Vector3(10, 1, 0), 90f), (player.position, player.rotation.eulerAngles.y));
            Assert.Equal(new[] { CharacterState.Walking }, states);

            // A second death while fading back in dissolves it again from there and respawns it.
            spawns.Raise(new SpawnPointArgs(null, true));
            Frames(5);
            player.position = Vector3.zero;
            spawns.Raise(new SpawnPointArgs(null, true));
            Frames(5);
            Assert.Equal((-1f, 3, new Vector3(10, 1, 0)), (Shader.GetGlobalFloat("_dissolveAmount"), states.Count, player.position));
        }

        [Fact]
        public void OnlyThePlayerDiesAndOnlyFromAHitAtTheThresholdWhileAnythingMovesTheCheckpoint()
        {
            var raised = Heard(spawns, a => ((SpawnPointArgs)a).Respawn ? "respawn" : ((SpawnPointArgs)a).SpawnPoint.transform.position.x.ToString());
            Scene();
            var player = Body("player", "Player");
            var crate = Body("crate", "Untagged");
            Make<DeathHandler>(null, player.gameObject, ("respawnEvent", spawns));

            // Speed 9.9 stays under the death threshold and 10 meets it; the crate at 12 is not
            // tagged Player, so of these three hits only the third should raise a respawn.
            Hit(player, 19.2f, 9.9f);
            Hit(crate, 19.2f, 12);
            Hit(player, 19.2f, 10);
            Hit(crate, 40, 0);
            Hit(player, 40, 0);
            Hit(crate, 5, 0);
            player.SendMessage("FireRespawnEvent");

            // Of the two pad visits only one adds a respawn; the crate crossing the checkpoint
            // adds the new spawn's x of 10, and the FireRespawnEvent message adds the last
            // respawn.
            Assert.Equal(new[] { "respawn", "respawn", "10", "respawn" }, raised);
            Assert.Equal(new[] { "out", "out", "in" }, Logs);
        }
    }
}
