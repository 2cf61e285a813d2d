/*
 * Manages up to three boost meters. UnlockBoost reveals them one at a time, UseBoost spends the
 * first one that has cooled down, and the unlock count can be read back or rebuilt. The first
 * unlock also turns on all three background images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Traces
{
    public class BoostDisplay : MonoBehaviour
    {
        [SerializeField] private Image boostBackground1, boostBackground2, boostBackground3;
        [SerializeField] private GameObject boostMeter1, boostMeter2, boostMeter3;
        private BoostMeter boostMeter1Component, boostMeter2Component, boostMeter3Component;

        private int boostsUnlocked = 0;

        private void Start()
        {
            boostMeter1Component = boostMeter1.GetComponent<BoostMeter>();
            boostMeter2Component = boostMeter2.GetComponent<BoostMeter>();
            boostMeter3Component = boostMeter3.GetComponent<BoostMeter>();
        }


        public void UnlockBoost()
        {
            if (boostsUnlocked == 0)
            {
                boostBackground1.enabled = true;
                boostBackground2.enabled = true;
                boostBackground3.enabled = true;
            }

            Debug.Log("UnlockBoost " + boostsUnlocked + " -> " + (boostsUnlocked + 1));
            boostsUnlocked++;

            // Only counts 1 to 3 show a meter; further unlocks raise the count with no visible
            // change.
            switch (boostsUnlocked)
            {
                case 1:
                    boostMeter1.SetActive(true);
                    break;
                case 2:
                    boostMeter2.SetActive(true);
                    break;
                case 3:
                    boostMeter3.SetActive(true);
                    break;
            }
        }

        public void UseBoost()
        {
            // Meters are tried in the order 1, 2, 3, and only the first ready one is reset, so one
            // call spends at most one boost.
            if (boostsUnlocked >= 1 && boostMeter1Component.CooledDown())
            {
                boostMeter1Component.ResetCooldown();
            }
            else if (boostsUnlocked >= 2 && boostMeter2Component.CooledDown())
            {
                boostMeter2Component.ResetCooldown();
            }
            else if (boostsUnlocked >= 3 && boostMeter3Component.CooledDown())
            {
                boostMeter3Component.ResetCooldown();
            }
        }

        public int GetBoostsUnlocked()
        {
            return boostsUnlocked;
        }


        /// <summary>
        /// Calls UnlockBoost once per unit, adding to the current count rather than replacing it;
        /// zero or negative values do nothing. Starting from 0, passing 2 shows meters 1 and 2.
        /// </summary>
        public void SetBoostsUnlocked(int unlockedArgs)
        {
            while (unlockedArgs > 0)
            {
                UnlockBoost();
                unlockedArgs--;
            }
        }


    }
}
