/*
 * Tests the world effects: the range loader that mirrors tagged scene boxes with pooled copies,
 * grass placement and tint, decal fading, the sky light direction, the noise texture, storm force
 * and the sandstorm post effect. Pooled records every spawned copy in a shared static list, which
 * the class constructor clears because the list outlives each test. Box, Pool and Loader build the
 * scene pieces, and Loader gives the loader its grass, rock and tree pools before any extra
 * fields. Each test advances frames, then checks transforms, pooled copies, material values, logs
 * or recorded blits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Traces.FX;
using Xunit;

namespace Traces.Tests
{
    /// <summary>
    /// Lets tests see which pooled copies are out: spawning adds the object to Out and recycling
    /// removes it.
    /// </summary>
    public class Pooled : MonoBehaviour, ISpawnRecycleHandler
    {
        public static readonly List<GameObject> Out = new List<GameObject>();
        public void OnSpawn() => Out.Add(gameObject);
        public void OnRecycle() => Out.Remove(gameObject);
    }

    public class WorldEffectTests : EngineTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so clearing here keeps an earlier test's
        /// copies out of Out.
        /// </summary>
        public WorldEffectTests() => Pooled.Out.Clear();

        static GameObject Box(string name, string tag, Vector3 at, Vector3 size)
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.position = at;
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        static ObjectPool Pool(string name, bool collider = true)
        {
            var prefab = new GameObject(name);
            // The prefab starts inactive, and its Remove tag marks its copies as ones the loader
            // recycles once they leave.
            prefab.SetActive(false);
            prefab.AddComponent<Pooled>();
            if (collider) prefab.AddComponent<BoxCollider>();
            prefab.tag = "Remove";
            // Each pool holds two copies.
            return Make<ObjectPool>(name + "s", null, ("prefab", prefab), ("count", 2));
        }

        static LoadInRangeObjects Loader(Vector3 at, params (string, object)[] fields)
        {
            var go = Box("loader", "Player", at, Vector3.one);
            go.GetComponent<BoxCollider>().isTrigger = true;
            // A kinematic body lets the trigger report overlaps with the static boxes.
            go.AddComponent<Rigidbody>().isKinematic = true;
            var all = new List<(string, object)> { ("grassPool", Pool("grass")), ("rockPool", Pool("rock")), ("treePool", Pool("tree")) };
            // Extra fields are appended after the three pools rather than replacing them.
            all.AddRange(fields);
            return Make<LoadInRangeObjects>(null, go, all.ToArray());
        }

        [Fact]
        public void LoaderSpawnsOneCopyPerNameAndRecyclesRemoveObjectsLeaving()
        {
            var loader = Loader(Vector3.zero);
            Box("g1", "Grass", new Vector3(3, 0, 0), Vector3.one);
            // Both grass boxes share the name g1, so only one grass copy is expected.
            Box("g1", "Grass", new Vector3(-3, 0, 2), Vector3.one);
            var tree = Box("t1", "Tree", new Vector3(0, 0, 4), Vector3.one).transform;
            tree.rotation = Quaternion.Euler(0, 45, 0);
            // At x 50, the rock lies outside the loader's reach from the origin.
            Box("r1", "Rock", new Vector3(50, 0, 0), Vector3.one);
            Frames(2);
            Assert.Equal(new[] { "grass(Clone)", "tree(Clone)" }, Pooled.Out.ConvertAll(g => g.name).OrderBy(n => n));
            var treeCopy = Pooled.Out.Find(g => g.name == "tree(Clone)").transform;
            Assert.True(treeCopy.position == tree.position && treeCopy.rotation == tree.rotation);

            // Moving to the rock swaps the copies: the rock copy spawns, and the grass and tree
            // copies go back to their pools.
            loader.transform.position = new Vector3(50, 0, 0);
            Frames(2);
            Assert.Equal(new[] { "rock(Clone)" }, Pooled.Out.ConvertAll(g => g.name));
            loader.transform.position = Vector3.zero;
            Frames(1);
            Assert.Equal(new[] { "grass(Clone)", "tree(Clone)" }, Pooled.Out.ConvertAll(g => g.name).OrderBy(n => n));
        }

        [Fact]
        public void LoaderRecyclesCopiesFartherThanDistanceEveryTimeSeconds()
        {
            // The 200-unit box reaches 100 units from the loader and covers both boxes, while
            // distance 50 separates them: the grass is 30 away and the tree 80.
            Loader(new Vector3(1000, 0, 0), ("size", new Vector3(200, 10, 200)), ("distance", 50f), ("time", 1f));
            Box("g1", "Grass", new Vector3(1030, 0, 0), Vector3.one);
            Box("t1", "Tree", new Vector3(1080, 0, 0), Vector3.one);
            Frames(50);
            Assert.Equal(2, Pooled.Out.Count);
            // Five frames later, the tree copy, which lies beyond 50, has been recycled.
            Frames(5);
            Assert.Equal(new[] { "grass(Clone)" }, Pooled.Out.ConvertAll(g => g.name));
        }

        [Fact]
        public void GrassIsScaledGroundedOnTheFloorAndTintedThroughABlock()
        {
            Box("floor", "Untagged", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10)).layer = LayerMask.NameToLayer("Floor");
            // The rock overlaps the grass spot at (2, 0.5, 1) but is not on the Floor layer.
            Box("rock", "Untagged", new Vector3(2, 1, 1), new Vector3(2, 1, 2));
            GrassInit grass(Vector3 at)
            {
                var go = new GameObject("grass");
                go.transform.position = at;
                // Each grass root gets two tufts, each holding one mesh renderer, so the test can
                // compare their tints.
                for (int i = 0; i < 2; i++) new GameObject("mesh").AddComponent<Renderer>().transform.SetParent(new GameObject("tuft") { transform = { parent = go.transform } }.transform);
                return Make<GrassInit>(null, go);
            }
            var grounded = grass(new Vector3(2, 0.5f, 1)).transform;
            var floating = grass(new Vector3(20, 5, 0)).transform;
            Frames(1);

            float s = grounded.localScale.x;
            Assert.True(s >= 3 && s <= 8 && grounded.localScale == Vector3.one * s);
            // The grounded grass ends 0.058 times its scale above the floor's top at y 0, despite
            // the rock around it.
            Assert.Equal(0.058f * s, grounded.position.y, 4);
            Assert.True((grounded.position - new Vector3(2, 0.058f * s, 1)).magnitude <= 0.4f && grounded.up == Vector3.up);
            // The floating grass lies past the floor's edge at x 5, so it keeps its height and
            // shifts sideways by at most 0.4.
            Assert.True(new Vector2(floating.position.x - 20, floating.position.z).magnitude <= 0.4f && floating.position.y == 5);
            var tints = new List<Color>();
            foreach (var i in new[] { 0, 1 })
            {
                var block = new MaterialPropertyBlock();
                grounded.GetChild(i).GetComponentInChildren<Renderer>().GetPropertyBlock(block);
                tints.Add(block.GetColor("_Color"));
            }
            Assert.Equal(tints[0], tints[1]);
            // The bounds are written as products of two factor ranges.
            Assert.InRange(tints[0].g, 0.9f * 0.98f, 1.1f * 1.02f);
            Assert.InRange(tints[0].r, 0.95f * 0.98f, 1.05f * 1.02f);
        }

        [Fact]
        public void DecalFadesItsBiasThenRestoresItAndGoesBackToItsPool()
        {
            var prefab = new GameObject("decal");
            prefab.SetActive(false);
            // The material starts with a depth bias of 0.3.
            prefab.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Decal"));
            prefab.GetComponent<Renderer>().sharedMaterial.SetFloat("_DepthBias", 0.3f);
            Make<DecalFade>(null, prefab, ("countdownTime", 1f));
            var pool = Make<ObjectPool>("decals", null, ("prefab", prefab), ("count", 1));
            var decal = pool.Spawn();
            var material = decal.GetComponent<Renderer>().material;
            Frames(25);
            // After 25 frames, the bias has faded to -0.5.
            Assert.Equal(-0.5f, material.GetFloat("_DepthBias"), 4);
            Frames(26);
            Assert.False(decal.activeSelf);
            Assert.Equal(0.3f, material.GetFloat("_DepthBias"));
            // With a single-copy pool, getting the same object back shows the decal was recycled.
            Assert.Same(decal, pool.Spawn());
            Frames(1);
            // One frame after the respawn, the fade has started again from the restored value.
            Assert.Equal(-0.02f, material.GetFloat("_DepthBias"), 4);
        }

        [Fact]
        public void LightNoiseAndStormForceDoTheirParts()
        {
            var light = new GameObject("sun").transform;
            light.rotation = Quaternion.Euler(30, 60, 0);
            var material = new Material(Shader.Find("Sky"));
            Make<SetLightDir>("sky", null, ("Light", light), ("mat", material));
            var image = Make<RawImage>("noise");
            var noise = Make<NoiseTest>(null, image.gameObject, ("image", image));
            var storm = Box("storm", "Untagged", Vector3.zero, Vector3.one * 4);
            storm.GetComponent<BoxCollider>().isTrigger = true;
            storm.transform.SetParent(new GameObject("front") { transform = { rotation = Quaternion.Euler(0, 90, 0) } }.transform);
            Make<StormForce>(null, storm, ("forceMultiplier", 10f));
            var body = Box("player", "Player", Vector3.zero, Vector3.one).AddComponent<Rigidbody>();
            body.useGravity = false;
            Frames(3);

            // The sky material receives the light's reversed forward vector.
            Assert.Equal((Vector4)(-light.forward.normalized), material.GetVector("_LightDir"));
            Assert.Equal(light.up.normalized.ToString(), Logs[0]);
            Assert.Same(noise.noiseMap, image.texture);
            // 65537 matches 256 × 256 = 65536, plus the light's up vector logged first.
            Assert.Equal((256, 65537), (noise.noiseMap.width, Logs.Count));
            // Each pixel is expected to hold Perlin noise at its coordinates divided by 256 and
            // scaled by 5.
            float sample = Mathf.PerlinNoise(37f / 256 * 5f, 200f / 256 * 5f);
            Assert.Equal(new Color(sample, sample, sample, 1), noise.noiseMap.GetPixel(37, 200));
            // The player starts inside the 4-unit storm box, whose parent is rotated 90 degrees
            // about y.
            Assert.Equal(0.4f, body.velocity.x, 4);
            body.position = Vector3.right * 100;
            Frames(3);
            // After the body moves to x 100, well outside the storm box, its velocity still grows
            // to 0.6 over three frames.
            Assert.Equal(0.6f, body.velocity.x, 4);
        }

        [Fact]
        public void SandstormScrollsItsNoiseWhileIntensityIsAboveZero()
        {
            var settings = ScriptableObject.CreateInstance<SandstormPost>();
            (Screen.width, Screen.height) = (1080, 1920);
            var storm = new SandstormPostRenderer { settings = settings };
            storm.Init();
            var context = new PostProcessRenderContext { source = new RenderTargetIdentifier("camera"), destination = new RenderTargetIdentifier("screen") };
            storm.Render(context);
            var sheet = context.propertySheets.Get(Shader.Find("Hidden/Traces/SandstormShader"));
            var noise = (Texture2D)sheet.properties.GetTexture("_NoiseTex");
            Assert.Equal((72, 128, 0.25f, 1f), (noise.width, noise.height, sheet.properties.GetFloat("_radius"), sheet.properties.GetFloat("_intensity")));
            // GetPixels is row-major from the bottom row, so index y * 72 + x is pixel (x, y).
            var before = noise.GetPixels();

            settings.Intensity.value = 0.5f;
            storm.Render(context);
            // At half intensity, red moves from (32,12) to (30,10), two left and two down, while
            // green moves from (27,12), three right and two down.
            Assert.Equal(before[12 * 72 + 32].r, noise.GetPixel(30, 10).r);
            Assert.Equal(before[12 * 72 + 27].g, noise.GetPixel(30, 10).g);
            var after = noise.GetPixels();
            settings.Intensity.value = 0f;
            storm.Render(context);
            // At zero intensity, the texture does not scroll.
            Assert.Equal(after, noise.GetPixels());
            // Three renders record only two blits, because the zero-intensity render adds none.
            Assert.Equal(new[] { 1f, 0.5f }, context.command.blits.ConvertAll(b => b.properties.GetFloat("_intensity")));
            // The blit reads from the context's source and writes to its destination.
            Assert.Equal("camera screen", $"{context.command.blits[1].source} {context.command.blits[1].destination}");
        }
    }
}
