/*
 * Switches between two movement components on the same object. Surf turns on SurfController when
 * surfing is unlocked and SlideController otherwise, disabling the other one. Walk turns both off.
 * isSurfingUnlocked picks the branch, and isSurfing records which of the two calls ran last. The
 * setters change these flags without touching the components, so a change takes effect at the next
 * Surf or Walk.
 */
using UnityEngine;

namespace Traces
{
    public class SurfSlideSwapper : MonoBehaviour
    {
        private SurfController surfController;
        private SlideController slideController;

        private bool isSurfingUnlocked = false;
        private bool isSurfing = false;

        public void Surf()
        {
            // Components are fetched lazily here and in Walk, whichever comes first.
            if (!surfController) surfController = GetComponent<SurfController>();
            if (!slideController) slideController = GetComponent<SlideController>();

            // After this branch, exactly one of the two components is left enabled.
            if (isSurfingUnlocked)
            {
                surfController.enabled = true;
                if (slideController.enabled)
                {
                    slideController.enabled = false;
                }
            }
            else
            {
                slideController.enabled = true;
                if (surfController.enabled)
                {
                    surfController.enabled = false;
                }
            }

            isSurfing = true;
        }

        public void Walk()
        {
            if (!surfController) surfController = GetComponent<SurfController>();
            if (!slideController) slideController = GetComponent<SlideController>();

            // Both branches end with both components disabled; they differ only in which one is
            // disabled unconditionally.
            if (isSurfingUnlocked)
            {
                surfController.enabled = false;
                if (slideController.enabled)
                {
                    slideController.enabled = false;
                }
            }
            else
            {
                slideController.enabled = false;
                if (surfController.enabled)
                {
                    surfController.enabled = false;
                }
            }

            isSurfing = false;
        }

        public void UnlockSurfing()
        {
            isSurfingUnlocked = true;
        }

        public bool GetIsSurfingUnlocked()
        {
            return isSurfingUnlocked;
        }

        /// <summary>
        /// Unlike UnlockSurfing, this can also set the flag back to false.
        /// </summary>
        public void ToggleUnlockSurfing(bool value)
        {
            isSurfingUnlocked = value;
        }

        public bool GetIsSurfing() 
        { 
            return isSurfing; 
        }

        public void SetIsSurfing(bool isSurfing) 
        { 
            this.isSurfing = isSurfing; 
        }
    }
}
