using System.Collections.Generic;
using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Holds copies of one prefab, made inactive up front; an inactive copy is a free one.
    /// </summary>
    public class ObjectPool : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private int count;

        private List<GameObject> copies = new List<GameObject>();

        /// <summary>
        /// Every copy made by any pool, so GameObject.Recycle can tell a pooled object.
        /// </summary>
        internal static HashSet<GameObject> pooled = new HashSet<GameObject>();

        private void Awake()
        {
            for (int i = 0; i < count; i++)
            {
                Expand();
            }
        }

        public void Expand()
        {
            GameObject copy = Instantiate(prefab);
            copy.SetActive(false);
            copies.Add(copy);
            pooled.Add(copy);
        }

        /// <summary>
        /// Returns null when every copy is out.
        /// </summary>
        public GameObject Spawn()
        {
            return activate(copies.Find(copy => !copy.activeSelf));
        }

        public GameObject Spawn(Vector3 position, Quaternion rotation)
        {
            GameObject free = copies.Find(copy => !copy.activeSelf);
            if (free != null)
            {
                free.transform.position = position;
                free.transform.rotation = rotation;
            }
            return activate(free);
        }

        private GameObject activate(GameObject copy)
        {
            if (copy != null)
            {
                copy.SetActive(true);
                foreach (ISpawnRecycleHandler handler in copy.GetComponentsInChildren<ISpawnRecycleHandler>())
                {
                    handler.OnSpawn();
                }
            }
            return copy;
        }
    }

    public static class ObjectPoolExtensions
    {
        /// <summary>
        /// A pooled copy tells its handlers before it goes back; an object from no pool is only
        /// deactivated.
        /// </summary>
        public static void Recycle(this GameObject gameObject)
        {
            if (ObjectPool.pooled.Contains(gameObject))
            {
                foreach (ISpawnRecycleHandler handler in gameObject.GetComponentsInChildren<ISpawnRecycleHandler>())
                {
                    handler.OnRecycle();
                }
            }
            gameObject.SetActive(false);
        }
    }
}
