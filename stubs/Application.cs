// Stand-in for the engine's Application, Screen and Debug: settable by the host; Debug keeps its
// messages flowing to Application.logMessageReceived.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11 }
    public enum LogType { Error = 0, Warning = 2, Log = 3 }

    public static class Application
    {
        private static readonly string defaultDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Traces");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        private static string dataPath = defaultDataPath;

        /// <summary>The folder exists whenever it is read, as on a device.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // Unity's persistentDataPath has no setter; here the host can point it at any folder.
            set => dataPath = value;
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Fixed at false, where Unity returns true when running in the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Set once Quit has been asked for: the host ends the run.</summary>
        public static bool quitting { get; private set; }

        [ModuleInitializer]
        internal static void Init() => Engine.Resetting += () => { quitting = false; platform = RuntimePlatform.LinuxPlayer; targetFrameRate = -1; };

        public static void Quit()
        {
            quitting = true;
            Engine.Quit();
        }

        internal static void Log(LogType type, object message) => logMessageReceived?.Invoke(message?.ToString() ?? "Null", "", type);
    }

    public static class SystemInfo
    {
        /// <summary>Settable by the host: whether the device has an accelerometer.</summary>
        public static bool supportsAccelerometer { get; set; }

        [ModuleInitializer]
        internal static void Init() => Engine.Resetting += () => supportsAccelerometer = false;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, where Unity's Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = -2;

        [ModuleInitializer]
        internal static void Init() => Engine.Resetting += () => { width = 1920; height = 1080; };
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogError(object message) => Application.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogWarning(object message) => Application.Log(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        /// <summary>
        /// Draws nothing, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
