// Stand-in for the engine's Input (keys, axes, mouse, touches, tilt), Touch, TouchPhase, KeyCode and
// Camera: the host sets what is held, and the Down/Up queries compare with the end of the last frame.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Init hooks two engine events at module load: each frame end copies held keys and buttons
    /// into the before sets, and each reset clears all input.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttons = new HashSet<int>(), buttonsBefore = new HashSet<int>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static Touch[] touchList = new Touch[0];

        [ModuleInitializer]
        internal static void Init()
        {
            Engine.FrameEnding += () =>
            {
                keysBefore.Clear();
                keysBefore.UnionWith(keys);
                buttonsBefore.Clear();
                buttonsBefore.UnionWith(buttons);
            };
            Engine.Resetting += () =>
            {
                keys.Clear();
                keysBefore.Clear();
                buttons.Clear();
                buttonsBefore.Clear();
                axes.Clear();
                touchList = new Touch[0];
                mousePosition = acceleration = Vector3.zero;
            };
        }

        // Host calls
        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        public static void SetMouseButton(int button, bool held) { if (held) buttons.Add(button); else buttons.Remove(button); }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);
        /// <summary>
        /// An axis never set reads 0 here, while Unity throws for an axis its input settings lack.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
        /// <summary>
        /// Unity smooths GetAxis but not GetAxisRaw; here both give the stored value.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button) && !buttonsBefore.Contains(button);
        public static bool GetMouseButtonUp(int button) => !buttons.Contains(button) && buttonsBefore.Contains(button);

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get => (Touch[])touchList.Clone(); set => touchList = value ?? new Touch[0]; }
        public static int touchCount => touchList.Length;
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public enum KeyCode
    {
        D = 100, G = 103, S = 115, U = 117, W = 119
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera on an active object tagged MainCamera; null when there is none.</summary>
        public static Camera main => Engine.live().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
    }
}
