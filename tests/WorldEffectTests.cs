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
    public class Pooled : MonoBehaviour, ISpawnRecycleHandler
    {
        public static readonly List<GameObject> Out = new List<GameObject>();
        public void OnSpawn() => Out.Add(gameObject);
        public void OnRecycle() => Out.Remove(gameObject);
    }

    public class WorldEffectTests : EngineTest
    {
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
            prefab.SetActive(false);
            prefab.AddComponent<Pooled>();
            if (collider) prefab.AddComponent<BoxCollider>();
            prefab.tag = "Remove";
            return Make<ObjectPool>(name + "s", null, ("prefab", prefab), ("count", 2));
        }

        static LoadInRangeObjects Loader(Vector3 at, params (string, object)[] fields)
        {
            var go = Box("loader", "Player", at, Vector3.one);
            go.GetComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().isKinematic = true;
            var all = new List<(string, object)> { ("grassPool", Pool("grass")), ("rockPool", Pool("rock")), ("treePool", Pool("tree")) };
            all.AddRange(fields);
            return Make<LoadInRangeObjects>(null, go, all.ToArray());
        }

        [Fact]
        public void LoaderSpawnsOneCopyPerNameAndRecyclesRemoveObjectsLeaving()
        {
            var loader = Loader(Vector3.zero);
            Box("g1", "Grass", new Vector3(3, 0, 0), Vector3.one);
            Box("g1", "Grass", new Vector3(-3, 0, 2), Vector3.one);
            var tree = Box("t1", "Tree", new Vector3(0, 0, 4), Vector3.one).transform;
            tree.rotation = Quaternion.Euler(0, 45, 0);
            Box("r1", "Rock", new Vector3(50, 0, 0), Vector3.one);
            Frames(2);
            Assert.Equal(new[] { "grass(Clone)", "tree(Clone)" }, Pooled.Out.ConvertAll(g => g.name).OrderBy(n => n));
            var treeCopy = Pooled.Out.Find(g => g.name == "tree(Clone)").transform;
            Assert.True(treeCopy.position == tree.position && treeCopy.rotation == tree.rotation);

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
            Loader(new Vector3(1000, 0, 0), ("size", new Vector3(200, 10, 200)), ("distance", 50f), ("time", 1f));
            Box("g1", "Grass", new Vector3(1030, 0, 0), Vector3.one);
            Box("t1", "Tree", new Vector3(1080, 0, 0), Vector3.one);
            Frames(50);
            Assert.Equal(2, Pooled.Out.Count);
            Frames(5);
            Assert.Equal(new[] { "grass(Clone)" }, Pooled.Out.ConvertAll(g => g.name));
        }
    }
}
