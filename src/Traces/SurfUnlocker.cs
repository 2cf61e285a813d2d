/*
 * Unlock writes the configured surfForce into the shared shieldMoveForce value, replacing whatever
 * it held.
 */
using UnityEngine;

namespace Traces
{
    public class SurfUnlocker : MonoBehaviour
    {
        [SerializeField] private SharedVector3 shieldMoveForce;
        [SerializeField] private Vector3 surfForce;
        public void Unlock()
        {
            shieldMoveForce.Value = surfForce;
        }
    }
}
