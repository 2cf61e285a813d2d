// Stand-in for the engine's rendering objects: Shader (ids, global values), Material,
// MaterialPropertyBlock, Renderer, Texture/Texture2D, Sprite and Rect, Light and ParticleSystem.
// They keep what they are given, for the host to read back; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();

        private Shader() { }

        [ModuleInitializer]
        internal static void Init() => Engine.Resetting += () => { found.Clear(); globalFloats.Clear(); };

        /// <summary>The shader of that name (the same object each time).</summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var shader)) found[name] = shader = new Shader { name = name };
            return shader;
        }

        /// <summary>A stable id per property name for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalFloat(string name, float value) => globalFloats[PropertyToID(name)] = value;
        public static float GetGlobalFloat(string name) => globalFloats.TryGetValue(PropertyToID(name), out var value) ? value : 0f;
    }

    /// <summary>Shader property values by id; an unset one reads as its type's default.</summary>
    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => values[nameID] = value;
        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;
        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;

        public float GetFloat(string name) => get<float>(Shader.PropertyToID(name));
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => get<Color>(nameID);
        public Vector4 GetVector(string name) => get<Vector4>(Shader.PropertyToID(name));
        public Texture GetTexture(string name) => get<Texture>(Shader.PropertyToID(name));

        private T get<T>(int id) => values.TryGetValue(id, out var value) && value is T typed ? typed : default;

        internal void copy(Dictionary<int, object> from)
        {
            values.Clear();
            foreach (var pair in from) values[pair.Key] = pair.Value;
        }
    }

    public class Material : Object
    {
        internal readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();
        /// <summary>The renderer this material is the own copy of (Renderer.material).</summary>
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties.copy(source.properties.values);
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) => properties.SetFloat(name, value);
        public float GetFloat(string name) => properties.GetFloat(name);
        public void SetVector(string name, Vector4 value) => properties.SetVector(name, value);
        public Vector4 GetVector(string name) => properties.GetVector(name);
    }

    public class Renderer : Component
    {
        private Material shared;
        private Dictionary<int, object> block = new Dictionary<int, object>();

        public Material sharedMaterial { get => shared; set => shared = value; }
        /// <summary>This renderer's own copy of its material, made at first use, so changing it
        /// leaves the shared material (and other renderers) alone.</summary>
        public Material material
        {
            get
            {
                if (!(shared is null) && !ReferenceEquals(shared.owner, this))
                    shared = new Material(shared) { name = shared.name + " (Instance)", owner = this };
                return shared;
            }
            set => shared = value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = new Dictionary<int, object>(properties.values);
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.copy(block);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Pixels row by row from the bottom left, kept on the CPU side.</summary>
    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>Uploads to the GPU in the engine; here the pixels are already where they are read.</summary>
        public void Apply(bool updateMipmaps = true) { }
    }

    public struct Rect
    {
        public float width;

        public Rect(float x, float y, float width, float height) { this.width = width; }
    }

    public class Sprite : Object
    {
        private Sprite() { }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
