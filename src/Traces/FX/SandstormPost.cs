/*
 * Settings of a sandstorm post-process effect that SandstormPostRenderer draws after the rest of
 * the stack.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Traces.FX
{

    [Serializable]
    [PostProcess(typeof(SandstormPostRenderer), PostProcessEvent.AfterStack, "Custom/Traces/Sandstorm")]
    public sealed class SandstormPost : PostProcessEffectSettings
    {
        [Range(0f, 0.5f),Tooltip("")]
        public FloatParameter Radius = new FloatParameter { value = 0.25f };
        /// <summary>
        /// At 0 the renderer draws nothing; otherwise it also scales the per-frame noise scroll.
        /// </summary>
        [Range(0f, 1f)]
        public FloatParameter Intensity = new FloatParameter { value = 1f };
        public ColorParameter HazeColor = new ColorParameter { value = UnityEngine.Color.white };
        public ColorParameter Color1 = new ColorParameter { value = UnityEngine.Color.white };
        public ColorParameter SandColor1 = new ColorParameter { value = UnityEngine.Color.white };
        public ColorParameter SandColor2 = new ColorParameter { value = UnityEngine.Color.white };
        /// <summary>
        /// Exponent for freshly sampled noise in the scrolling layers; above 1 it pushes values
        /// under 1 toward zero.
        /// </summary>
        public FloatParameter E = new FloatParameter { value = 2.2f };
    }
}
