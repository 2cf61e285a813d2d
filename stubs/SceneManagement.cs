// Stand-in for the engine's scene management (UnityEngine.SceneManagement, AsyncOperation): scenes
// are built by the host's Engine.SceneBuilders when they load; async operations advance over frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>The content of a scene, built when a scene of that name loads.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action finish;
        internal bool holds;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal override bool keepWaiting => !isDone;

        /// <summary>Half way a frame; a scene load holds at 0.9 until activation is allowed.</summary>
        internal void Advance()
        {
            // This stub fakes progress: each frame adds 0.45, capped at 0.9 (0, 0.45, 0.9), and
            // the next frame finishes, unlike Unity, which reports actual loading progress.
            if (progress < 0.9f) progress = Math.Min(0.9f, progress + 0.45f);
            else if (!holds || allowSceneActivation)
            {
                finish();
                progress = 1f;
                isDone = true;
                completed?.Invoke(this);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        internal string name;
        internal bool isLoaded = true;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
        public GameObject[] GetRootGameObjects()
        {
            var scene = data;
            return Engine.live().Where(g => g.transform.parent is null && g.sceneData == scene).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static SceneData activeData;

        [ModuleInitializer]
        internal static void Init()
        {
            Engine.Resetting += reset;
            Engine.FrameEnding += () => { foreach (var op in operations.ToList()) { op.Advance(); if (op.isDone) operations.Remove(op); } };
            reset();
        }

        private static void reset()
        {
            scenes.Clear();
            operations.Clear();
            activeData = new SceneData { name = "" };
            scenes.Add(activeData);
        }

        public static int sceneCount => scenes.Count;
        public static Scene GetActiveScene() => new Scene(activeData);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            activeData = scene.data;
            return true;
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.sceneData = scene.data;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var loaded = new SceneData { name = sceneName };
            if (mode == LoadSceneMode.Single)
                foreach (var old in scenes.ToList()) unload(old);
            scenes.Add(loaded);
            var previous = activeData;
            activeData = loaded;
            // This stub builds the scene within this call, unlike Unity's LoadScene, which
            // completes the load in the next frame.
            if (Engine.SceneBuilders.TryGetValue(sceneName, out var build)) build();
            if (mode == LoadSceneMode.Additive) activeData = previous;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            start(new AsyncOperation { holds = true, finish = () => LoadScene(sceneName, mode) });

        public static AsyncOperation UnloadSceneAsync(Scene scene) =>
            start(new AsyncOperation { progress = 0.9f, finish = () => unload(scene.data) });

        private static AsyncOperation start(AsyncOperation op)
        {
            operations.Add(op);
            return op;
        }

        private static void unload(SceneData scene)
        {
            if (scene == null) return;
            foreach (var root in new Scene(scene).GetRootGameObjects()) Engine.DestroyNow(root);
            scene.isLoaded = false;
            scenes.Remove(scene);
        }
    }
}
