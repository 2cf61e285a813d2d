/*
 * A shrine trigger where the player can buy the speed boost once. While the player is inside and
 * the boost is unbought, it raises the price through a required-energy event, and raises −1 when
 * the player leaves. When a SpendEnergy event arrives while the player is near, it enables the tap
 * boost, announces the unlock and grows the object pool.
 */
using UnityEngine;

namespace Traces {
    [RequireComponent(typeof(Collider))]
    public class BuyBoost : EventListener<SpendEnergy> 
    {
        [SerializeField, Range(0, 100)] int price = 10;
        [SerializeField] GameEvent requiredEnergyEvent;
        [SerializeField] GameEvent boostUnlockEvent;
        [SerializeField] ObjectPool objPool;
        [SerializeField, Tooltip("Just put the character from the scene here")] SpeedBoostOnTap speedBoostOnTap;
        /// <summary>
        /// One args object is reused for every raise, with its requiredEnergy overwritten each
        /// time.
        /// </summary>
        RequiredEnergyArgs requiredEnergyArgs;
        bool isBought = false;
        bool playerIsNear = false;

        void Start() {
            requiredEnergyArgs = new RequiredEnergyArgs(0);
            // Forcing the collider to be a trigger makes OnTriggerEnter and OnTriggerExit fire
            // instead of collision callbacks.
            GetComponent<Collider>().isTrigger = true;
        }
        void OnTriggerEnter(Collider other) {
            if(!isBought && other.gameObject.CompareTag("Player")) {
                playerIsNear = true;
                requiredEnergyArgs.requiredEnergy = price;
                requiredEnergyEvent.Raise(requiredEnergyArgs);
                AkSoundEngine.PostEvent("SFX_Shrine_Enter", gameObject);
            }
        }

        void OnTriggerExit(Collider other) {
            if(!isBought && other.gameObject.CompareTag("Player")) {
                playerIsNear = false;
                requiredEnergyArgs.requiredEnergy = -1;
                requiredEnergyEvent.Raise(requiredEnergyArgs);
                AkSoundEngine.PostEvent("SFX_Shrine_Exit", gameObject);
            }
        }

        protected override void onRaised(SpendEnergy args) {
            if(playerIsNear && !isBought){
                isBought = true;
                speedBoostOnTap.enabled = true;
                boostUnlockEvent.Raise();
                objPool.Expand();
            }
        }
    }
}
