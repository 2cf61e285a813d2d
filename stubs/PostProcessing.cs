// Stand-in for the post-processing stack (UnityEngine.Rendering.PostProcessing) and the two rendering
// types its context hands out (UnityEngine.Rendering.CommandBuffer, RenderTargetIdentifier): the
// effect settings and renderer base classes, and a render context whose property sheets keep what
// is set and whose command buffer records each blit. The host plays the stack: it sets a renderer's
// settings, calls Init, then Render with a context.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public struct RenderTargetIdentifier
    {
        private readonly string name;
        public RenderTargetIdentifier(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public class CommandBuffer
    {
        /// <summary>Every blit recorded, with a copy of the property values it was drawn with.</summary>
        public readonly List<(RenderTargetIdentifier source, RenderTargetIdentifier destination, Material material, MaterialPropertyBlock properties, int pass)> blits
            = new List<(RenderTargetIdentifier, RenderTargetIdentifier, Material, MaterialPropertyBlock, int)>();
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { AfterStack }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PostProcessAttribute : Attribute
    {
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem) { }
    }

    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;
        public static implicit operator T(ParameterOverride<T> prop) => prop.value;
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float> { }

    [Serializable]
    public sealed class ColorParameter : ParameterOverride<Color> { }

    public class PostProcessEffectSettings : ScriptableObject { }

    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
    {
        /// <summary>Set by the host before Init, as the stack does.</summary>
        public T settings { get; set; }
        public virtual void Init() { }
        /// <summary>Called by the stack when the renderer is dropped, as on a profile change.</summary>
        public virtual void Release() { }
        public abstract void Render(PostProcessRenderContext context);
    }

    public class PostProcessRenderContext
    {
        public CommandBuffer command { get; set; } = new CommandBuffer();
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public PropertySheetFactory propertySheets { get; } = new PropertySheetFactory();
    }

    public sealed class PropertySheetFactory
    {
        private readonly Dictionary<Shader, PropertySheet> sheets = new Dictionary<Shader, PropertySheet>();

        /// <summary>The one sheet of that shader in this context, made at first use.</summary>
        public PropertySheet Get(Shader shader)
        {
            if (!sheets.TryGetValue(shader, out var sheet)) sheets[shader] = sheet = new PropertySheet(shader);
            return sheet;
        }
    }

    public sealed class PropertySheet
    {
        public MaterialPropertyBlock properties { get; } = new MaterialPropertyBlock();
        public Material material { get; }

        internal PropertySheet(Shader shader) { material = new Material(shader); }
    }

    public static class RuntimeUtilities
    {
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass = 0)
        {
            var drawn = new MaterialPropertyBlock();
            drawn.copy(propertySheet.properties.values);
            cmd.blits.Add((source, destination, propertySheet.material, drawn, pass));
        }
    }
}
