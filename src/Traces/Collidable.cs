/*
 * Raises a respawn request with no spawn point and the respawn flag set whenever an object tagged
 * Player hits this collider with a relative speed at or above collisionVelocityThreshold.
 */
using UnityEngine;

namespace Traces
{
    public class Collidable : MonoBehaviour
    {
        [SerializeField] private GameEvent respawnEvent;
        [SerializeField] private float collisionVelocityThreshold = 10;
        private void OnCollisionEnter(Collision collision)
        {
            
            if (collision.gameObject.CompareTag("Player")) {
                if (collision.relativeVelocity.magnitude >= collisionVelocityThreshold) {
                    respawnEvent.Raise(new SpawnPointArgs(null, true));
                }
            }
        }
    }
}
