/*
 * Responds to each speed boost event, while unlocked, by spawning one object from boostPool; the
 * event args are not read.
 */
using UnityEngine;

namespace Traces
{
    public class SpeedBoostSpawner : EventListener<SpeedBoostArgs>
    {
        [SerializeField]
        [Tooltip("Object pool to use to spawn speed boosts. This happens as a response to the event.")]
        private ObjectPool boostPool;

        [SerializeField]
        [Tooltip("Event fired if speed boost was successful, e.g. for vfx (if they just listen to the input event, they may fire when the boost was invalid and didn't happen)")]
        private GameEvent onSpeedBoostStart;

        private bool unlocked = true;

        protected override void onRaised(SpeedBoostArgs args)
        {
            if(unlocked)
            {
                // Optional event. It fires only when a copy was spawned, unlike listeners of the
                // raw input event.
                if (boostPool.Spawn() != null && onSpeedBoostStart != null)
                {
                    onSpeedBoostStart.Raise();
                }
            }
        }
    }
}
