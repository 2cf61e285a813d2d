using UnityEngine;

namespace Traces
{
	/// <summary>
	/// Sits in a child sphere trigger; pushes the parent rigidbody forward while the player is
	/// inside it.
	/// </summary>
	public class Pushable : MonoBehaviour
	{
		[SerializeField] private GameEvent buttonEvent;
		[SerializeField] float radius = 1f;
		[SerializeField] float force = 10f;

		SphereCollider coll;
		Rigidbody parentRigidbody;
		Transform parentTransform;

		bool inRange = false; //The character is in the spheres radius

		// Use this for initialization
		void Start()
		{
			coll = GetComponent<SphereCollider>();
			coll.radius = radius;

			parentRigidbody = gameObject.GetComponentInParent<Rigidbody>();
			// The pushed body's own transform, so the push follows its forward, not the trigger's.
			parentTransform = parentRigidbody.transform;
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				// Tells the UI to show the push button while in range and hide it on exit.
				buttonEvent.Raise(new EventButtonArgs(true));
				inRange = true;
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				buttonEvent.Raise(new EventButtonArgs(false));
				inRange = false;
			}
		}

		public void Push()
		{
			if (inRange)
			{
				// Impulse: force is applied at once as a velocity change scaled by mass.
				parentRigidbody.AddForce(parentTransform.forward * force, ForceMode.Impulse);
			}
		}
	}
}
