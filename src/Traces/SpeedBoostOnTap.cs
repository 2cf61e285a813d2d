using UnityEngine;

namespace Traces
{
    public class SpeedBoostOnTap : EventListener
    {
        [SerializeField]
        [Tooltip("Event to raise to apply a speed boost")]
        private GameEvent speedBoostEvent;

        [Tooltip("Is Speed boost on tap enabled? Does not affect other speed boost sources.")]
        public bool enabled;
        /// <summary>
        /// One args instance is reused for every raise.
        /// </summary>
        private SpeedBoostArgs speedArgs = new SpeedBoostArgs();

        protected override void onRaised()
        {
            // Raise the event passing the reference to the boost script that we want to spawn
            if (enabled)
            {
                speedBoostEvent.Raise(speedArgs);
            }
        }
    }
}
