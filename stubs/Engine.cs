// The host's side of the engine stand-in: the frame loop, messages, coroutines, object creation,
// copying and destruction, and the host calls of shared/STANDIN.md (Frame, Set, Quit, Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float time)> doomed = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static float fixedTimeLeft;

        /// <summary>Each stand-in module clears its state here (time, input, prefs, physics, sound).</summary>
        internal static event Action Resetting;
        /// <summary>Runs at the end of every frame, after LateUpdate.</summary>
        internal static event Action FrameEnding;
        /// <summary>Runs after each FixedUpdate step: the physics step.</summary>
        internal static event Action PhysicsStepping;
        /// <summary>Runs after the coroutines: animators advance and get OnAnimatorIK.</summary>
        internal static event Action Animating;

        /// <summary>One frame: pending Awake/OnEnable, Start, FixedUpdate steps with physics, Update,
        /// coroutines, animation, LateUpdate, then the per-frame input clears.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.frameDeltaTime = deltaTime * Time.timeScale;
            Time.time += Time.frameDeltaTime;

            foreach (var g in live()) ActivateTree(g.transform);
            foreach (var b in scripts(false))
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            fixedTimeLeft += Time.frameDeltaTime;
            // Runs as many fixed steps as the frame's time covers, with no cap such as Unity's
            // Time.maximumDeltaTime.
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    send("FixedUpdate");
                    PhysicsStepping?.Invoke();
                }
                finally { Time.inFixedStep = false; }
            }
            send("Update");
            stepCoroutines();
            Animating?.Invoke();
            send("LateUpdate");
            FrameEnding?.Invoke();
            foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.target);
            }
        }

        /// <summary>What a scene load does: sets a public or [SerializeField] field by name.</summary>
        public static void Set(Object target, string field, object value)
        {
            var info = serializedFields(target.GetType()).FirstOrDefault(f => f.Name == field)
                ?? throw new MissingFieldException(target.GetType().Name, field);
            info.SetValue(target, convert(value, info.FieldType));
        }

        /// <summary>OnApplicationQuit on every live component.</summary>
        public static void Quit()
        {
            foreach (var c in live().SelectMany(g => g.components).ToList())
                if (c is MonoBehaviour) Call(c, "OnApplicationQuit", null);
        }

        /// <summary>Destroys every object and clears the stand-in's state, so each test starts clean.</summary>
        public static void Reset()
        {
            // Marks everything destroyed without sending OnDisable or OnDestroy, unlike a Unity
            // scene unload, which sends both.
            foreach (var g in objects) foreach (var c in g.components) c.destroyed = true;
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            fixedTimeLeft = 0;
            Time.Reset();
            Resetting?.Invoke();
        }

        internal static GameObject[] live() => objects.Where(g => !g.destroyed).ToArray();

        private static List<MonoBehaviour> scripts(bool startedOnly) =>
            live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>()
                .Where(b => b.enabled && (b.started || !startedOnly)).ToList();

        private static void send(string message)
        {
            foreach (var b in scripts(true))
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, message, null);
        }

        /// <summary>Calls a message on the class or its bases, private or not, with or without its
        /// parameter; false when the class has no such method.</summary>
        internal static bool Call(object target, string name, object arg)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderByDescending(m => arg != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                        .FirstOrDefault();
                messages[(type, name)] = method;
            }
            if (method == null) return false;
            var parameters = method.GetParameters();
            try
            {
                method.Invoke(target, parameters.Length == 0 ? null : new[] { arg ?? defaultOf(parameters[0].ParameterType) });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        private static object defaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        internal static T Create<T>(Type type) where T : Object => (T)Activator.CreateInstance(type, true);

        internal static void Attach(GameObject owner, Component component)
        {
            component.gameObject = owner;
            owner.components.Add(component);
        }

        internal static void Activate(Component component)
        {
            if (!(component is Behaviour b) || component.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour) Call(b, "Awake", null);
            }
            if (b.enabled && !b.onEnableSent && b.gameObject.activeInHierarchy)
            {
                b.onEnableSent = true;
                if (b is MonoBehaviour) Call(b, "OnEnable", null);
            }
        }

        internal static void SendDisable(Behaviour b)
        {
            if (!b.onEnableSent) return;
            b.onEnableSent = false;
            if (b is MonoBehaviour) Call(b, "OnDisable", null);
        }

        internal static void ActivateTree(Transform root)
        {
            if (!root.gameObject.activeInHierarchy) return;
            foreach (var c in root.gameObject.components.ToArray()) Activate(c);
            foreach (var child in root.children.ToArray()) ActivateTree(child);
        }

        internal static void DeactivateTree(Transform root)
        {
            foreach (var b in root.gameObject.components.OfType<Behaviour>().ToArray())
            {
                SendDisable(b);
                if (b is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (var child in root.children.ToArray()) DeactivateTree(child);
        }

        internal static void Destroy(Object target, float delay)
        {
            if (!(target is null)) doomed.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.destroyed) return;
            if (target is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in g.components.Skip(1).Reverse().ToArray()) DestroyNow(c);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = g.transform.destroyed = true;
                objects.Remove(g);
            }
            else if (target is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    SendDisable(b);
                    if (b.awoken && b is MonoBehaviour m)
                    {
                        StopCoroutines(m);
                        Call(m, "OnDestroy", null);
                    }
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else target.destroyed = true;
        }

        // Coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner))) c.stopped = true;
        }

        private static void stepCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.stopped || c.finished || c.owner.destroyed) { coroutines.Remove(c); continue; }
                if (c.lastStep == Time.frameCount) continue;
                if (c.waitingOn is YieldInstruction wait && wait.keepWaiting) continue;
                step(c);
            }
        }

        private static void step(Coroutine c)
        {
            c.lastStep = Time.frameCount;
            c.waitingOn = null;
            while (!c.stopped && c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = top.Current;
                return;
            }
            c.finished = true;
            coroutines.Remove(c);
        }

        // Serialized fields, their defaults and copies ----------------------------------------

        internal static IEnumerable<FieldInfo> serializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }

        /// <summary>Null serializable fields get the engine's defaults: "" for strings, empty lists and
        /// arrays, a new instance for [Serializable] classes; never for Object references.</summary>
        internal static void ApplyDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in serializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var value = defaultValue(f.FieldType, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        private static object defaultValue(Type type, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var value = Activator.CreateInstance(type);
                ApplyDefaults(value, depth + 1);
                return value;
            }
            return null;
        }

        private static object convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, value);
            if (type.IsPrimitive && value is IConvertible) return Convert.ChangeType(value, type);
            var implicitOp = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (implicitOp != null) return implicitOp.Invoke(null, new[] { value });
            if (value is IEnumerable items)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault();
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in items) list.Add(convert(item, element));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            throw new InvalidCastException($"{value.GetType().Name} does not fit a field of {type.Name}");
        }

        /// <summary>Object.Instantiate: a copy with its children and components, references inside
        /// the copy pointing into the copy.</summary>
        internal static Object Clone(Object original)
        {
            if (original is ScriptableObject asset)
            {
                var copy = Create<ScriptableObject>(asset.GetType());
                copyFields(asset, copy, new Dictionary<Object, Object>());
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            var source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var root = cloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                copyFields(pair.Key, pair.Value, map);
                ApplyDefaults(pair.Value);
            }
            root.transform.SetParent(null, false);
            root.active = source.activeSelf;
            if (root.activeInHierarchy) ActivateTree(root.transform);
            return map[original];
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { active = false, tag = source.tag, layer = source.layer };
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1))
            {
                var made = Create<Component>(component.GetType());
                Attach(copy, made);
                if (component is Behaviour b) ((Behaviour)made).isEnabled = b.isEnabled;
                map[component] = made;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = cloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy.active = child.gameObject.activeSelf;
            }
            return copy;
        }

        /// <summary>Scripts copy their serialized fields; the stand-in's own components copy all
        /// their state.</summary>
        private static void copyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool stub = from.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (stub ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : serializedFields(t).Contains(f))
                        f.SetValue(to, copyValue(f.GetValue(from), map));
        }

        private static object copyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(copyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IDictionary dictionary:
                    var dictionaryCopy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dictionary) dictionaryCopy[e.Key] = copyValue(e.Value, map);
                    return dictionaryCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(copyValue(item, map));
                    return listCopy;
            }
            var type = value.GetType();
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                // Copies every field of a nested [Serializable] object, including private ones
                // without [SerializeField], where Unity's copy carries only serialized fields.
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, copyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDeltaTime;

        /// <summary>Scaled by timeScale; inside FixedUpdate and the physics step it reads fixedDeltaTime.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Stays the frame's time inside FixedUpdate, where Unity's Time.time returns
        /// Time.fixedTime there.
        /// </summary>
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            inFixedStep = false;
            frameDeltaTime = unscaledDeltaTime = time = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
