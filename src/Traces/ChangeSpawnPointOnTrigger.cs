/*
 * Turns its collider into a trigger and, whenever any collider enters, raises an event carrying
 * the configured spawn point; no tag is checked.
 */
using UnityEngine;

namespace Traces {
    [RequireComponent(typeof(Collider))]
    public class ChangeSpawnPointOnTrigger : MonoBehaviour
    {
        [SerializeField] SpawnPoint newSpawnPoint;
        [SerializeField] GameEvent spawnChanged;
        // Start is called before the first frame update
        void Start()
        {
            GetComponent<Collider>().isTrigger = true;
        }

        void OnTriggerEnter()
        {
            spawnChanged.Raise(new SpawnPointArgs(newSpawnPoint, false));
        }
    }
}
