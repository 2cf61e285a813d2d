using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Eases toward the body it follows, keeping the offset it had from target at start.
    /// </summary>
    public class SmoothCamera : MonoBehaviour
    {
        public Transform target;
        public Rigidbody parentRigidbody;

        [SerializeField]
        private float smoothing = 5f;

        private Vector3 offset;

        private void Start()
        {
            offset = transform.position - target.position;
        }

        /// <summary>
        /// Follows the rigidbody's position when one is set, else the target's.
        /// </summary>
        private void LateUpdate()
        {
            Vector3 followed = parentRigidbody ? parentRigidbody.position : target.position;
            transform.position = Vector3.Lerp(transform.position, followed + offset, smoothing * Time.deltaTime);
        }
    }
}
