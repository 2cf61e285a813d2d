/*
 * Shield pickup: the first trigger contact from any collider plays a sound, raises the shield
 * event and hides this object, and pickedUp blocks repeats.
 */
using UnityEngine;

namespace Traces
{
	public class PickupShield : MonoBehaviour
	{
		[SerializeField] GameEvent pickupShieldEvent;

		bool pickedUp;

		void OnTriggerEnter(Collider other)
		{
			if (pickedUp) return;
			AkSoundEngine.PostEvent("Player_Pickup_Shield", gameObject);
			pickedUp = true;
			pickupShieldEvent.Raise();
			gameObject.SetActive(false);
		}
	}
}
