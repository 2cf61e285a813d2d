// Stand-in for the timeline engine's playables (UnityEngine.Playables): the director that plays a
// cutscene for its duration, and the graph of playables a host builds to drive a track's mixer as
// the timeline engine would (Create, Connect, SetInputWeight, then the mixer's ProcessFrame).
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    /// <summary>Plays for its duration (set by the host), advancing by Time.deltaTime at the end of
    /// each frame while active and enabled, then stops (state Paused). It is also the table a graph's
    /// resolver finds exposed references in.</summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        private readonly Dictionary<string, Object> references = new Dictionary<string, Object>();

        public PlayState state { get; private set; }
        public double time { get; set; }
        public double duration { get; set; }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.FrameEnding += advance;

        private static void advance()
        {
            foreach (var g in Engine.live())
                foreach (var d in g.GetComponents<PlayableDirector>())
                    if (d.state == PlayState.Playing && d.isActiveAndEnabled && (d.time += Time.deltaTime) >= d.duration - 1e-5) d.Stop();
        }

        public void Play() => state = PlayState.Playing;

        public void Stop()
        {
            state = PlayState.Paused;
            time = 0;
        }

        public void SetReferenceValue(string id, Object value) => references[id] = value;
        public Object GetReferenceValue(string id, out bool idValid) => (idValid = references.TryGetValue(id, out var value)) ? value : null;
    }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    /// <summary>A scene object named by an asset: found in the resolver by exposedName, else the default.</summary>
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !string.IsNullOrEmpty(exposedName))
            {
                var value = resolver.GetReferenceValue(exposedName, out bool idValid);
                if (idValid) return value as T;
            }
            return defaultValue as T;
        }
    }

    public struct PlayableGraph
    {
        internal class Data
        {
            internal IExposedPropertyTable resolver;
        }
        internal Data data;

        public static PlayableGraph Create(string name = null) => new PlayableGraph { data = new Data() };
        public bool IsValid() => data != null;
        public IExposedPropertyTable GetResolver() => data.resolver;
        public void SetResolver(IExposedPropertyTable resolver) => data.resolver = resolver;

        /// <summary>Plugs source into a free input port of destination; false when the port is missing or taken.</summary>
        public bool Connect(Playable source, int sourceOutputPort, Playable destination, int destinationInputPort)
        {
            if (!source.IsValid() || destinationInputPort < 0 || destinationInputPort >= destination.GetInputCount()
                || destination.node.inputs[destinationInputPort] != null) return false;
            destination.node.inputs[destinationInputPort] = source.node;
            return true;
        }
    }

    public struct Playable
    {
        internal class Node
        {
            internal PlayableBehaviour behaviour;
            internal Node[] inputs;
            internal float[] weights;
        }
        internal Node node;

        /// <summary>A playable with inputCount empty input ports of weight 0.</summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            if (!graph.IsValid()) throw new InvalidOperationException("The PlayableGraph is invalid.");
            return new Playable { node = new Node { inputs = new Node[inputCount], weights = new float[inputCount] } };
        }

        public bool IsValid() => node != null;
        public int GetInputCount() => valid().inputs.Length;
        public Playable GetInput(int inputPort) => new Playable { node = valid().inputs[inputPort] };
        public float GetInputWeight(int inputIndex) => valid().weights[inputIndex];
        public void SetInputWeight(int inputIndex, float weight) => valid().weights[inputIndex] = weight;

        private Node valid() => IsValid() ? node : throw new InvalidOperationException("The Playable is invalid.");
    }

    /// <summary>A playable running a behaviour of type T.</summary>
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private Playable playable;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => create(graph, new T(), inputCount);

        /// <summary>The behaviour is a copy of the template's fields, so the template stays unchanged.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
            => create(graph, template == null ? new T() : (T)template.clone(), inputCount);

        private static ScriptPlayable<T> create(PlayableGraph graph, T behaviour, int inputCount)
        {
            var created = Playable.Create(graph, inputCount);
            created.node.behaviour = behaviour;
            behaviour.OnPlayableCreate(created);
            return new ScriptPlayable<T> { playable = created };
        }

        public T GetBehaviour() => playable.IsValid() ? (T)playable.node.behaviour : null;

        public static implicit operator Playable(ScriptPlayable<T> p) => p.playable;

        public static explicit operator ScriptPlayable<T>(Playable p)
        {
            if (p.IsValid() && !(p.node.behaviour is T))
                throw new InvalidCastException($"The playable does not run a {typeof(T).Name}.");
            return new ScriptPlayable<T> { playable = p };
        }
    }

    public abstract class PlayableBehaviour
    {
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }

        internal PlayableBehaviour clone() => (PlayableBehaviour)MemberwiseClone();
    }

    public struct FrameData { }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
