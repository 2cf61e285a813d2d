/*
 * One pooled speed boost that adds to a shared SharedFloat when spawned and then removes it along
 * the speedDecay curve. Each frame it subtracts how much the scaled curve fell over that frame, so
 * overlapping instances can stack on the same value. A static count of active instances lets the
 * last one recycled zero the value. The object recycles itself after cooldownTime, or when the
 * decay ends if no cooldown is set.
 */
using UnityEngine;

namespace Traces
{
    public class SpeedBoost : MonoBehaviour, ISpawnRecycleHandler
    {
        [SerializeField]
        private AnimationCurve speedDecay;

        [SerializeField]
        [Tooltip("The amount of speed boost to apply, before any decay has taken place.")]
        private float startSpeedBoost;

        [SerializeField]
        [Tooltip("The shared Speed Boost variable, this should be the same SharedFloat assigned to the CharacterMovement script.")]
        private SharedFloat speedBoost;

        private float timeSinceBoostStart;

        private bool isActive;

        public void OnSpawn()
        {
            timeSinceBoostStart = 0;
            cooldownTimer = 0;
            isActive = true;
            speedBoost.Value += startSpeedBoost;

            AkSoundEngine.PostEvent("Player_Boost", gameObject);
            activeBoosts++;
        }

        /// <summary>
        /// Shared by all instances; OnSpawn raises it and OnRecycle lowers it.
        /// </summary>
        private static int activeBoosts; 

        public void OnRecycle()
        {
            isActive = false;

            // Post-decrement compares the old count, so only the instance that brings the count to
            // 0 resets the shared value.
            if(activeBoosts-- == 1)
            {
                speedBoost.Value = 0;
            }
        }

        [SerializeField]
        private float cooldownTime = 30f;
        private float cooldownTimer = 0;

        private void Update()
        {
            if (isActive)
            {
                // Check when to stop the decay and reset the Speed Boost
                if (timeSinceBoostStart < speedDecay.keys[speedDecay.length - 1].time)
                {
                    // The last key's time marks the end of decay, so the curve needs at least one
                    // key. With startSpeedBoost 10 and the curve falling from 0.75 to 0.74 over a
                    // frame, the shared value drops by 0.1.
                    float nextTimeStep = timeSinceBoostStart + Time.deltaTime;

                    float currentBoostAmount = DecayedVelocity(startSpeedBoost, timeSinceBoostStart);
                    float nextBoostAmount = DecayedVelocity(startSpeedBoost, nextTimeStep);

                    float difference = currentBoostAmount - nextBoostAmount;

                    speedBoost.Value -= difference;

                    timeSinceBoostStart = nextTimeStep;
                }
                else
                {
                   // The per-frame steps remove start * (curve(0) - curve(t)) in total, so
                   // removing start * curve(t) here brings the total to start * curve(0), which
                   // matches what OnSpawn added when the curve starts at 1.
                   speedBoost.Value -= DecayedVelocity(startSpeedBoost, timeSinceBoostStart);
                    isActive = false;
                }
            }

            // A positive cooldown keeps the object alive after decay until the timer runs out.
            if(cooldownTime > 0)
            {
                if(cooldownTimer >= cooldownTime)
                {
                    gameObject.Recycle();
                }
                else
                {
                    cooldownTimer += Time.deltaTime;
                }
            }
            else if(timeSinceBoostStart >= speedDecay.keys[speedDecay.length - 1].time)
            {
                // If no cooldown is active, then die once the decay is done
                gameObject.Recycle();
            }
        }

        private float DecayedVelocity(float speedBoost, float time)
        {
            return speedBoost * speedDecay.Evaluate(time);
        }
    }
}
