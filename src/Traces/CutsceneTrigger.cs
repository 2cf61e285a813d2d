/*
 * One-shot trigger: it forces its collider to be a trigger, and when a Player-tagged object enters
 * it raises a cutscene event with its index and placement, then deactivates its own GameObject so
 * it cannot fire again.
 */
using UnityEngine;

namespace Traces
{
    [RequireComponent(typeof(Collider))]
    public class CutsceneTrigger : MonoBehaviour
    {
        [SerializeField] private GameEvent cutSceneEvent;
        [SerializeField] private int cutSceneNumber;
        [SerializeField] Transform playerPlacement;

        // Start is called before the first frame update
        void Start()
        {
            GetComponent<Collider>().isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Player")) {
                
                cutSceneEvent.Raise(new CutsceneEventArgs(cutSceneNumber, playerPlacement));
                gameObject.SetActive(false);
            }
        }

    }

}
