// Stand-in for the engine's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass,
// AndroidJavaRunnable): no Java runs. Each call is recorded for the host, a runnable handed to a call
// runs at once, an object result is a new AndroidJavaObject standing for it (named after the call),
// and any other value (a static field, a call's result) is what the host put in Values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        private static readonly List<(string target, string member, object[] args)> calls = new List<(string, string, object[])>();

        /// <summary>Every Java call in order: the class or object it went to, the member ("new" for a
        /// constructor) and its arguments.</summary>
        public static IReadOnlyList<(string target, string member, object[] args)> Calls => calls;
        /// <summary>Set by the host: static field values and call results, keyed "target.member",
        /// e.g. "android.widget.Toast.LENGTH_LONG".</summary>
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.Resetting += () =>
        {
            calls.Clear();
            Values.Clear();
        };

        private protected string name;

        private protected AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args)
        {
            name = className;
            invoke("new", args);
        }

        public void Call(string methodName, params object[] args) => invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => result<T>(invoke(methodName, args));
        public T CallStatic<T>(string methodName, params object[] args) => result<T>(invoke(methodName, args));
        public T GetStatic<T>(string fieldName) => result<T>(invoke(fieldName, new object[0]));

        public override string ToString() => name;

        private string invoke(string member, object[] args)
        {
            calls.Add((name, member, args));
            foreach (var runnable in args.OfType<AndroidJavaRunnable>()) runnable();
            return name + "." + member;
        }

        private static T result<T>(string key)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject { name = key };
            return Values.TryGetValue(key, out var value) ? (T)value : throw new AndroidJavaException($"{key} has no value: the host has not set Values[\"{key}\"]");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { name = className; }
    }
}
