/*
 * Turns its collider into a trigger. When an object tagged Player enters, it raises the respawn
 * event with SpawnPointArgs(null, true); other entries only log.
 */
using UnityEngine;

namespace Traces
{
    [RequireComponent(typeof(Collider))]
    public class TeleporterPad : MonoBehaviour
    {
        [SerializeField] private GameEvent respawn;

        private void Start()
        {
            GetComponent<Collider>().isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            Debug.Log("out");
            if (other.gameObject.CompareTag("Player"))
            {
                respawn.Raise(new SpawnPointArgs(null, true));
                Debug.Log("in");
            }
        }
    }
}
