/*
 * Two methods for animation events: one raises a respawn request with no spawn point, the other
 * sets the character state to Respawning.
 */
using UnityEngine;

namespace Traces
{
    public class DeathHandler : MonoBehaviour
    {
        [SerializeField] GameEvent respawnEvent;
        [SerializeField] GameEvent characterStateEvent;

        // Wird im Animator als Event aufgerufen
        public void FireRespawnEvent()
        {
            respawnEvent.Raise(new SpawnPointArgs(null, true));
        }

        public void FireDyingEvent()
        {
            characterStateEvent.Raise(new CharacterStateArgs(CharacterState.Respawning));
        }
    }
}
