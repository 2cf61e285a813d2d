// Stand-in for the Cinemachine camera package (namespace Cinemachine): the FreeLook's vertical axis,
// the brain that scripts switch off, and the global hook Cinemachine reads its input axes through.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct AxisState
    {
        public float Value;
    }

    public class CinemachineFreeLook : Behaviour
    {
        public AxisState m_YAxis;
    }

    public class CinemachineBrain : Behaviour { }

    public static class CinemachineCore
    {
        public delegate float AxisInputDelegate(string axisName);

        /// <summary>Where Cinemachine reads an input axis: Input.GetAxis until a script replaces it
        /// (back to that on Engine.Reset).</summary>
        public static AxisInputDelegate GetInputAxis = Input.GetAxis;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.Resetting += () => GetInputAxis = Input.GetAxis;
    }
}
