/*
 * Exercises ruin rebuilding and the camera pan that goes with it. LevelTest supplies shared
 * helpers: objects placed on the x axis, a Player-tagged physics body, a teleport that steps one
 * 0.1 s frame, and a trigger wired to a RuinCamera on a new camera and CinemachineBrain. Each test
 * raises SpendEnergy with the body inside or outside the trigger, then checks the raised events,
 * the active meshes, the animator parameters and the camera over timed frames.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using Xunit;

namespace Traces.Tests
{
    public abstract class LevelTest : EngineTest
    {
        protected static GameObject At(string name, float x, float y = 0, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, y, 0);
            go.SetActive(active);
            return go;
        }

        protected static GameObject Player(float x)
        {
            var go = At("player", x);
            go.tag = "Player";
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>().useGravity = false;
            return go;
        }

        /// <summary>
        /// Stepping a frame after the teleport lets physics report the trigger enter or exit before
        /// the test asserts.
        /// </summary>
        protected static void MoveTo(GameObject go, float x)
        {
            go.transform.position = new Vector3(x, 0, 0);
            Engine.Frame(0.1f);
        }

        /// <summary>An inactive trigger at x with a RuinCamera panning the returned camera.</summary>
        protected static (GameObject, Camera, CinemachineBrain) TriggerWithCamera(float x)
        {
            var cam = At("camera", 0).AddComponent<Camera>();
            var brain = cam.gameObject.AddComponent<CinemachineBrain>();
            // Left inactive so the components each test adds next get their fields before the
            // object enables; every test activates it itself.
            var go = At("trigger", x, 0, false);
            go.AddComponent<BoxCollider>().isTrigger = true;
            Make<RuinCamera>(null, go, ("cameraSpeed", 5f), ("mainCamera", cam), ("brainScript", brain), ("ruinRebuildAnimationTime", 1f), ("orthographicSizeBonus", 2f));
            return (go, cam, brain);
        }
    }

    public class RuinTests : LevelTest
    {
        [Fact]
        public void PlayerInsideRuinSpendsEnergyToRebuildItOnceAndTheCameraPansThere()
        {
            var (spend, required, walk, subtitle, fix) = (Event(), Event(), Event(), Event(), Event());
            var prices = Heard(required, a => ((RequiredEnergyArgs)a).requiredEnergy);
            var walks = Heard(walk, a => ((CharacterInputArgs)a).Input);
            var subs = Heard(subtitle, a => ((TutorialSubtitleArgs)a).tutorialSubtitle);
            int fixes = 0;
            fix.OnRaised += () => fixes++;
            var (ruin, cam, brain) = TriggerWithCamera(10);
            var (view, broken, rebuilt) = (At("view", 0, 10), At("broken", 0), At("fixed", 0, 0, false));
            Make<RuinRebuilding>(null, ruin, ("listened", spend), ("numOfPickUps", 3), ("brokenRuin", broken), ("fixedRuin", rebuilt), ("ruinFixEvent", fix),
                ("requiredEnergyEvent", required), ("walkEvent", walk), ("cameraVirtualPlace", view), ("tutorialSubtitle", subtitle));
            ruin.SetActive(true);
            var player = Player(5);
            var energy = At("energy", 0).AddComponent<ParticleSystem>();
            Make<EnergyEmitter>(null, player, ("energy", energy));

            // This spend arrives while the player is outside at x = 5, and the repeated 3 on
            // re-entry shows it was not counted.
            Engine.Frame(0.1f);
            spend.Raise(new SpendEnergy());
            MoveTo(player, 10);
            MoveTo(player, 5);
            MoveTo(player, 10);
            // Entering announces the price and leaving sends -1.
            Assert.Equal(new[] { 3, -1, 3 }, prices);
            Assert.True(broken.activeSelf);
            spend.Raise(new SpendEnergy());
            spend.Raise(new SpendEnergy());

            Assert.Equal((false, true, true, false, 1), (broken.activeSelf, rebuilt.activeSelf, energy.isPlaying, brain.enabled, fixes));
            Assert.Equal(new[] { CharacterStateManager.Input.Walk }, walks);
            Assert.Equal(new[] { TutorialUIManager.TutorialSubtitle.RuinRepair }, subs);
            // At 2.5 s the camera sits on the virtual view with the brain still off and the energy
            // stopped; by 3.5 s the brain is back on.
            Frames(25, 0.1f);
            Assert.Equal((view.transform.position, false, false), (cam.transform.position, brain.enabled, energy.isPlaying));
            Frames(10, 0.1f);
            Assert.True(brain.enabled);
            // Leaving after the rebuild raises no further price, walk or subtitle event.
            MoveTo(player, 5);
            Assert.Equal((3, 1, 1), (prices.Count, walks.Count, subs.Count));
        }

        [Fact]
        public void AnimatedRuinIgnoresOthersThenPlaysBackwardsAndSwapsMeshAfter12Seconds()
        {
            var (spend, required) = (Event(), Event());
            var prices = Heard(required, a => ((RequiredEnergyArgs)a).requiredEnergy);
            var (ruin, cam, brain) = TriggerWithCamera(10);
            var animator = At("anim", 0).AddComponent<Animator>();
            var (rebuilt, animated) = (At("rebuilt", 0, 0, false), At("animated", 0));
            Make<RuinRebuildingAnimation>(null, ruin, ("listened", spend), ("numOfPickUps", 2), ("ruinAnimator", animator), ("fixedRuin", At("fixed", 0, 0, false)),
                ("ruinFixEvent", Event()), ("requiredEnergyEvent", required), ("walkEvent", Event()), ("cameraVirtualPlace", At("view", 0, 10)),
                ("ruinRebuiltMesh", rebuilt), ("ruinAnimationMesh", animated));
            ruin.SetActive(true);
            var player = Player(5);
            // Tagged Boulder, the body is ignored: no price goes out and the camera brain stays
            // on.
            player.tag = "Boulder";
            Make<EnergyEmitter>(null, player, ("energy", At("energy", 0).AddComponent<ParticleSystem>()));
            Engine.Frame(0.1f);
            Assert.Equal(0f, animator.GetFloat("Direction"));

            MoveTo(player, 10);
            spend.Raise(new SpendEnergy());
            Assert.Empty(prices);
            Assert.True(brain.enabled);
            MoveTo(player, 5);
            player.tag = "Player";
            MoveTo(player, 10);
            spend.Raise(new SpendEnergy());

            Assert.Equal(new[] { 2 }, prices);
            // After the Player-tagged entry and a spend, the price 2 goes out and the animator
            // runs ArchitectBuilding with Direction -1.
            Assert.Equal(-1f, animator.GetFloat("Direction"));
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("ArchitectBuilding"));
            // At 11.9 s the meshes are still unswapped; two more 0.1 s frames cross 12 s and swap
            // them.
            Frames(119, 0.1f);
            Assert.Equal((false, true), (rebuilt.activeSelf, animated.activeSelf));
            Frames(2, 0.1f);
            Assert.Equal((true, false), (rebuilt.activeSelf, animated.activeSelf));
        }

        [Fact]
        public void CameraPanZoomsOutMidwayByDistanceAndTurnAndIsBackToItsSizeThere()
        {
            var (go, cam, brain) = TriggerWithCamera(0);
            go.SetActive(true);
            var view = At("view", 10);
            view.transform.rotation = Quaternion.Euler(0, 90, 0);
            Engine.Frame(0.1f);

            go.GetComponent<RuinCamera>().PanCamera(view.transform, null);
            Frames(10, 0.1f);
            // Default orthographic size 5 plus bonus 2 times distance 10 times the 90-degree turn
            // over 180 gives 5 + 2 × 5 = 15 after 1 s.
            Assert.Equal(5f + 2f * (10f * 90f / 180f), cam.orthographicSize, 3);
            Frames(12, 0.1f);
            // After 2.2 s the camera matches the view's pose and is back at size 5.
            Assert.Equal((view.transform.position, view.transform.rotation, 5f), (cam.transform.position, cam.transform.rotation, cam.orthographicSize));
        }
    }
}
