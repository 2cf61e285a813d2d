/*
 * Energy pickup: any trigger contact sends energy to the entering object's shield mesh, records
 * this ID with the tracker, hides the pickup and raises an optional event carrying 1.
 */
using UnityEngine;

namespace Traces
{
	[RequireComponent(typeof(Collider))]
	public class Pickupable : MonoBehaviour
	{
		[SerializeField] int ID;
		[SerializeField] EnergyEmitter energyEmitter;
		[SerializeField] LevelProgressTracker tracker;
		[SerializeField] GameEvent pickupEvent;

		bool active = true;

		void Start()
		{
			gameObject.GetComponent<Collider>().isTrigger = true;
			gameObject.SetActive(active);
		}

		private void OnTriggerEnter(Collider other)
		{
			energyEmitter.Emit(other.GetComponentInChildren<AnimStateController>().shieldMesh, true);
			// Detached first, so deactivating this pickup does not also deactivate the emitter if
			// it is a child.
			energyEmitter.transform.SetParent(null);
			tracker.PickUp(ID);
			gameObject.SetActive(false);
			if (pickupEvent != null)
			{
				pickupEvent.Raise(new PickedupArgs(1));
			}
		}
	}
}
