// Stand-in for the engine's Animator, AnimatorStateInfo and AvatarIKGoal: parameters by a stable name
// hash, a current state whose normalizedTime advances by deltaTime * speed each frame, root motion set
// by the host, and IK goals stored for reading back.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, RightHand }

    public class Animator : Behaviour
    {
        private Dictionary<int, float> parameters = new Dictionary<int, float>();
        private int stateHash = StringToHash("");
        private float stateTime;
        private Vector3[] ikPosition = new Vector3[4];
        private float[] ikPositionWeight = new float[4], ikRotationWeight = new float[4];

        public float speed { get; set; } = 1f;
        /// <summary>Root motion of the current frame, set by the host.</summary>
        public Vector3 deltaPosition { get; set; }

        [ModuleInitializer]
        internal static void Init() => Engine.Animating += animate;

        /// <summary>Advances every enabled animator on an active object, then runs its object's IK pass
        /// (the weights set there last for that one pass).</summary>
        private static void animate()
        {
            foreach (var g in Engine.live().Where(g => g.activeInHierarchy))
                foreach (var animator in g.GetComponents<Animator>().Where(a => a.enabled))
                {
                    animator.stateTime += Time.deltaTime * animator.speed;
                    System.Array.Clear(animator.ikPositionWeight);
                    System.Array.Clear(animator.ikRotationWeight);
                    foreach (var script in g.GetComponents<MonoBehaviour>())
                        if (script.isActiveAndEnabled && !script.destroyed) Engine.Call(script, "OnAnimatorIK", 0);
                }
        }

        /// <summary>FNV-1a over the name's characters: the same number in every run.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (var c in name)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => parameters[id] = value ? 1 : 0;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => GetFloat(id) != 0;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => parameters.TryGetValue(id, out var value) ? value : 0f;
        /// <summary>A trigger stays set (GetBool reads it): there are no transitions to use it up.</summary>
        public void SetTrigger(int id) => SetBool(id, true);

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            stateHash = StringToHash(stateName);
            stateTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateHash, stateTime);

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPosition[(int)goal] = goalPosition;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPosition[(int)goal];
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeight[(int)goal] = value;
        public float GetIKPositionWeight(AvatarIKGoal goal) => ikPositionWeight[(int)goal];
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotationWeight[(int)goal] = value;
        public float GetIKRotationWeight(AvatarIKGoal goal) => ikRotationWeight[(int)goal];
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
    }

    public struct AnimatorStateInfo
    {
        private readonly int nameHash;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            this.nameHash = nameHash;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }
        public bool IsName(string name) => Animator.StringToHash(name) == nameHash;
    }
}
