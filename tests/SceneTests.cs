/*
 * Exercises scene transitions through the engine test harness: a trigger gate raising a load event
 * for a level loader, a countdown timer driving a scene changer that then quits, scene manager
 * scripts adding a UI scene, and a loading screen that shows itself before swapping scenes. Each
 * test registers builders in Engine.SceneBuilders, creates components with Make, advances
 * simulated frames with Frames, and then asserts scene counts, active scene names, log lines and
 * which objects still exist. Walker and Gate build the colliding pair that both gate tests use.
 */
using System.IO;
using System.Linq;
using Traces;
using Traces.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Traces.Tests
{
    public class SceneTests : EngineTest
    {
        /// <summary>
        /// Builds a gravity-free player body with a box collider. It starts 5 units along z, away
        /// from the gate at the origin, so nothing overlaps until a test moves it.
        /// </summary>
        static Rigidbody Walker()
        {
            var body = Make<Rigidbody>("Player", null, ("useGravity", false));
            body.gameObject.AddComponent<BoxCollider>();
            body.position = new Vector3(0, 0, 5);
            return body;
        }

        /// <summary>
        /// Creates the gate's box collider and puts a trigger of type T on the same object.
        /// raisedEvent is appended to the caller's field pairs, so every gate raises the given
        /// event.
        /// </summary>
        static T Gate<T>(GameEvent raised, params (string, object)[] fields) where T : TriggerEvent
        {
            var gate = Make<BoxCollider>("Gate");
            return Make<T>(null, gate.gameObject, fields.Append(("raisedEvent", raised)).ToArray());
        }

        [Fact]
        public void WalkingIntoTheGateMovesTheLoaderIntoTheNextLevel()
        {
            var load = Event();
            Engine.SceneBuilders["Level2"] = () => new GameObject("Ground2");
            var loader = Make<LevelLoader>("Loader", null, ("listened", load));
            var gate = Gate<TriggerLoadLevel>(load, ("levelName", "Level2"));
            var player = Walker();
            // One frame runs with the player outside the gate before it is moved in, so the entry
            // happens in a later step.
            Frames(1);
            player.position = Vector3.zero;
            Frames(3);
            // Three frames after entry the load is still underway: two scenes exist, the unnamed
            // starting scene is still active, and the gate is still alive.
            Assert.Equal((2, "", true), (SceneManager.sceneCount, SceneManager.GetActiveScene().name, (bool)gate));
            Frames(2);

            // Two more frames finish the load. Only Level2 remains and it is active. The loader
            // has moved into Level2, while the gate was destroyed along with the old scene.
            Assert.Equal((1, "Level2", "Level2"), (SceneManager.sceneCount, SceneManager.GetActiveScene().name, loader.gameObject.scene.name));
            Assert.False(gate);
            Assert.True(GameObject.Find("Ground2"));
            Assert.Equal("Loading level Level2", Logs[0]);
        }

        [Fact]
        public void AGateWithoutArgsRaisesWithoutArgs()
        {
            var load = Event();
            Make<LevelLoader>("Loader", null, ("listened", load));
            Gate<TriggerEvent>(load);
            var player = Walker();
            Frames(1);
            player.position = Vector3.zero;
            Frames(3);

            // A plain TriggerEvent raises without StringEventArgs, so the loader only logs the
            // type error and adds no scene.
            Assert.Equal(new[] { "The called event requires an argument of type: StringEventArgs." }, Logs);
            Assert.Equal(1, SceneManager.sceneCount);
        }

        [Fact]
        public void SceneChangerReplacesTheScenesOnceTheCountdownRunsOutAndQuits()
        {
            int menus = 0;
            Engine.SceneBuilders["Menu"] = () => { menus++; Make<SceneChanger>("Changer"); };
            Make<SceneCountdownTimer>("Timer", null, ("countdownTime", 0.05f), ("nextSceneName", "Menu"), ("sceneChanger", Make<SceneChanger>("Changer")));
            // With a 0.05 countdown, two frames do not reach Menu and the third does.
            Frames(2);
            Assert.Equal(0, menus);
            Frames(1);
            Assert.Equal((1, 1, "Menu"), (menus, SceneManager.sceneCount, SceneManager.GetActiveScene().name));
            var changer = GameObject.Find("Changer").GetComponent<SceneChanger>();
            // Calling LoadScene for the already active Menu does not run its builder again; menus
            // stays at 1.
            changer.LoadScene("Menu");
            Assert.Equal(1, menus);
            Make<Traces.SaveSystem.SaveOnExit>("Exit", null, ("saveEvent", Event()));

            // ExitGame must both start quitting and lead to save.json in DataPath, via the
            // SaveOnExit created just before.
            changer.ExitGame();

            Assert.True(Application.quitting);
            Assert.True(File.Exists(Path.Combine(DataPath, "save.json")));
        }

        [Fact]
        public void SceneManagerScriptLoadsItsUISceneOnTopOnce()
        {
            int huds = 0;
            Engine.SceneBuilders["HUD"] = () => huds++;
            Make<SceneManagerScript>("A", null, ("loadingUI", true), ("sceneNameForUI", "HUD"));
            Make<SceneManagerScript>("B", null, ("loadingUI", true), ("sceneNameForUI", "HUD"));
            // A and B both ask for HUD, C asks for UI with no scene name, and D names a scene
            // without asking for UI. Expected result: HUD is built once, two scenes exist, the
            // active scene is unchanged, and there is exactly one log about the missing name.
            Make<SceneManagerScript>("C", null, ("loadingUI", true));
            Make<SceneManagerScript>("D", null, ("sceneNameForUI", "Other"));
            Frames(1);

            Assert.Equal((1, 2, ""), (huds, SceneManager.sceneCount, SceneManager.GetActiveScene().name));
            Assert.Equal(new[] { "unknown UI scene. Fill in the name in the scenemanager inspector" }, Logs);
        }

        [Fact]
        public void LoadingScreenShowsItselfAndLoadsTheSceneOverFrames()
        {
            Engine.SceneBuilders["Credits"] = () => new GameObject("Roll");
            var go = new GameObject("Loading");
            go.SetActive(false);
            // LoadScene activates the inactive host at once. The Credits builder has not run after
            // two frames and runs on the third, and by then the screen itself is gone with the old
            // scene.
            var screen = Make<LoadingScreen>(null, go);
            screen.LoadScene("Credits");
            Assert.True(go.activeSelf);
            Frames(2);
            Assert.Null(GameObject.Find("Roll"));
            Frames(1);

            Assert.True(GameObject.Find("Roll"));
            Assert.Equal((1, "Credits"), (SceneManager.sceneCount, SceneManager.GetActiveScene().name));
            Assert.False(screen);
        }
    }
}
