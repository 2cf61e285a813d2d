/*
 * A trigger zone that pushes the last rigidbody to enter it along its parent's forward direction
 * every physics step. The push is an acceleration, so mass does not matter. Any collider leaving
 * clears the target, and the object needs a parent transform.
 */
using UnityEngine;

namespace Traces
{
    public class StormForce : MonoBehaviour
    {
        private Transform parentTrans;
        private Rigidbody playerRb;

        [SerializeField]
        private float forceMultiplier = 1f;

        private void Start()
        {
            parentTrans = transform.parent;
        }
        private void Update()
        {

        }

        private void FixedUpdate()
        {
            if (playerRb)
            {
                playerRb.AddForce(parentTrans.forward * forceMultiplier, ForceMode.Acceleration);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Keeps only one target, and a collider without a Rigidbody sets it to null.
            playerRb = other.GetComponent<Rigidbody>();
        }

        private void OnTriggerExit(Collider other)
        {
            playerRb = null;
        }



    }

}
