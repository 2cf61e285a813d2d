/*
 * Streams scenery around this object. A trigger box of the configured size meets placeholder
 * colliders, and for each Grass, Rock or Tree placeholder not yet tracked, a pooled copy is
 * spawned at its position and rotation and stored under the placeholder's name. Every `time`
 * seconds, Update recycles tracked copies farther than `distance` from this object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Traces
{
	public class LoadInRangeObjects : MonoBehaviour
	{
		Transform trans;
		public ObjectPool grassPool;
		public ObjectPool rockPool;
		public ObjectPool treePool;

		float timer = 0;

		[SerializeField] Vector3 size = new Vector3(10f, 5f, 10f);
		[SerializeField] float time = 30f;
		[SerializeField] float distance = 100f;

		Transform slf;
		BoxCollider slfBox;
		/// <summary>
		/// Keyed by GameObject name, so placeholders that share a name share one entry, and only
		/// the first of them spawns while that entry is tracked.
		/// </summary>
		Dictionary<string, GameObject> actives = new Dictionary<string, GameObject>();

		void Start()
		{
			slf = GetComponent<Transform>();
			slfBox = GetComponent<BoxCollider>();
			slfBox.size = size;
		}

		void Update()
		{
			if (timer > time)
			{
				foreach (string objName in actives.Keys)
				{
					GameObject go = actives[objName];
					// Compares the two world positions.
					if (Vector3.Distance(go.transform.position, slf.position) > distance)
						go.Recycle();
				}
				timer = 0;
			}
			timer += Time.deltaTime;
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag("Grass") && isNew(other.gameObject.name))
			{
				trans = other.GetComponent<Transform>();
				actives[other.gameObject.name] = grassPool.Spawn(trans.position, trans.rotation);
			}
			if (other.gameObject.CompareTag("Rock") && isNew(other.gameObject.name))
			{
				trans = other.GetComponent<Transform>();
				actives[other.gameObject.name] = rockPool.Spawn(trans.position, trans.rotation);
			}
			if (other.gameObject.CompareTag("Tree") && isNew(other.gameObject.name))
			{
				trans = other.GetComponent<Transform>();
				actives[other.gameObject.name] = treePool.Spawn(trans.position, trans.rotation);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.CompareTag("Grass") || other.gameObject.CompareTag("Rock") || other.gameObject.CompareTag("Tree"))
			{
				// Only forgets the entry; the spawned copy is left active and Update no longer
				// checks its distance.
				actives.Remove(other.gameObject.name);
			}
			if (other.gameObject.CompareTag("Remove"))
			{
				other.gameObject.Recycle();
			}
		}

		private bool isNew(string name)
		{
			return !actives.ContainsKey(name);
		}

	}
}
