// Stand-in for the engine's PlayerPrefs, JsonUtility, Resources and TextAsset: preferences kept in a
// file in persistentDataPath, the engine's JSON rules on Newtonsoft.Json, and assets read from the
// Resources/ folders copied to the output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Kept in PlayerPrefs.json in persistentDataPath: read at first use, written on Save.
    /// Engine.Reset drops the cache, so the next use reads the file again, as a new run would.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> cache;

        private static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> prefs => cache ??= !File.Exists(file) ? new Dictionary<string, object>()
            : JObject.Parse(File.ReadAllText(file)).Properties().ToDictionary(p => p.Name, p => p.Value.Type switch
            {
                JTokenType.Float => (object)p.Value.Value<float>(),
                JTokenType.Integer => p.Value.Value<int>(),
                _ => p.Value.Value<string>(),
            });

        [ModuleInitializer]
        internal static void Init() => Engine.Resetting += () => cache = null;

        /// <summary>A key holding another type reads as the default, as in the engine.</summary>
        private static T get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static float GetFloat(string key, float defaultValue = 0f) => get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => get(key, defaultValue);
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value ?? "";
        public static void Save() => File.WriteAllText(file, JsonConvert.SerializeObject(prefs, Formatting.Indented));
    }

    /// <summary>The engine's rules: fields only (public or [SerializeField], own and inherited, not a
    /// behaviour's engine state), of serializable types; Object references are not written.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj is null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json)
        {
            var target = create(typeof(T));
            FromJsonOverwrite(json, target);
            return (T)target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        /// <summary>Without a parameterless constructor the object is made uninitialised, as the engine does.</summary>
        private static object create(Type type) =>
            type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

        private static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        /// <summary>Primitives, strings, enums, [Serializable] structs and classes, and one-rank arrays
        /// and Lists of them; never Object references, dictionaries or nested collections.</summary>
        private static bool serializable(Type t)
        {
            if (t.IsArray) t = t.GetArrayRank() == 1 ? t.GetElementType() : typeof(Delegate);
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t == typeof(string) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(t))
                && (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsDefined(typeof(SerializableAttribute), false));
        }

        private sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                Engine.serializedFields(objectType).Where(f => !engineBases.Contains(f.DeclaringType) && serializable(f.FieldType))
                    .Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => create(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }

    /// <summary>A text file's contents (.txt, .json, .csv, .bytes ...).</summary>
    public class TextAsset : Object
    {
        internal TextAsset(string file)
        {
            text = File.ReadAllText(file);
        }

        public string text { get; }
    }

    /// <summary>Assets from the Resources/ folders copied to the output: the path is relative to
    /// Resources/ and has no extension. A ScriptableObject type reads a JSON file of its fields; any
    /// other type gets a TextAsset. Null when there is no such file or it does not fit the type.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var folder = Path.GetDirectoryName(full);
            var file = !Directory.Exists(folder) ? null : Directory.GetFiles(folder, Path.GetFileName(full) + ".*")
                .Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)).OrderBy(f => f).FirstOrDefault();
            if (file is null) return null;
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
            {
                // Fields are read before Awake and OnEnable, as when the engine loads an asset.
                var so = Engine.Create<ScriptableObject>(systemTypeInstance);
                Engine.ApplyDefaults(so);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                Engine.Call(so, "Awake", null);
                Engine.Call(so, "OnEnable", null);
                asset = so;
            }
            else asset = new TextAsset(file);
            asset.name = Path.GetFileName(full);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
