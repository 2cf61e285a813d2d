/*
 * Shows timed tutorial prompts in two independent slots, one for gesture images and one for
 * subtitles. ShowTutorial and ActivateSubtitle hide their whole group and pick one object. Update
 * then shows that object and hides and clears it once its timer reaches timeToShow. Both slots
 * share timeToShow, and each ActivateSubtitle call overwrites it, so a subtitle's time also sets
 * how long images stay. ToggleTutorial pauses both slots, freezing their timers and leaving the
 * objects as they are.
 */
using UnityEngine;

namespace Traces
{
    public class TutorialUIManager : EventListener<TutorialEventArgs>
    {
        [SerializeField] private GameObject swipeUp, swipeDown, hold, tilt;
        [SerializeField] float timeToShow = 5;
        private float timer;
        private GameObject activeImage;
        private bool tutorialActive = true;

        [SerializeField] private GameObject shieldPickup, energyShard, energyShardPickedUp, sanctuary, fairyCircles, fairyCircleBoost, ruinRepair, collectables;

        private float timerSubtitle;
        private GameObject activeSubtitle;

        // Update is called once per frame
        void Update()
        {
            if (activeImage != null && tutorialActive)
            {
                // The object is shown here, which re-shows it on the first frame after the
                // selection method hid the whole group.
                if (timer < timeToShow)
                {
                    if (!activeImage.activeSelf)
                    {
                        activeImage.SetActive(true);
                    }
                }
                else if (timer >= timeToShow && activeImage.activeSelf)
                {
                    // Clearing the slot stops the timer until the next selection; timeToShow 5
                    // keeps the object up for about five seconds of unpaused frames.
                    activeImage.SetActive(false);
                    activeImage = null;
                }

                timer += Time.deltaTime;
            }

            // Same flow as the image slot, using its own timer but the same timeToShow.
            if (activeSubtitle != null && tutorialActive)
            {
                if (timerSubtitle < timeToShow)
                {
                    if (!activeSubtitle.activeSelf)
                    {
                        activeSubtitle.SetActive(true);
                    }
                }
                else if (timerSubtitle >= timeToShow && activeSubtitle.activeSelf)
                {
                    activeSubtitle.SetActive(false);
                    activeSubtitle = null;
                }

                timerSubtitle += Time.deltaTime;
            }
        }

        public void ShowTutorial(TutorialState tutorialState)
        {
            // Resetting the timer restarts the display time even when the same image is chosen
            // again.
            timer = 0;
            DeactiveOtherImages();

            // ActivateSliding and DeactivateSliding share the swipe-down image.
            switch (tutorialState) 
            {
                case TutorialState.Walk:
                    activeImage = hold;
                    break;
                case TutorialState.ActivateSliding:
                    activeImage = swipeDown;
                    break;
                case TutorialState.DeactivateSliding:
                    activeImage = swipeDown;
                    break;
                case TutorialState.Sliding:
                    activeImage = tilt;
                    break;
                case TutorialState.ActivateGliding:
                    activeImage = swipeUp;
                    break;
            }
        }

        public void ActivateSubtitle(TutorialSubtitle showSubtitle, float time)
        {
            // All subtitle objects are hidden first, so at most one subtitle is visible after the
            // next Update.
            DeactiveOtherSubtitles();

            timerSubtitle = 0;
            timeToShow = time;

            switch (showSubtitle)
            {
                case TutorialSubtitle.ShieldPickup:
                    activeSubtitle = shieldPickup;
                    break;
                case TutorialSubtitle.EnergyShard:
                    activeSubtitle = energyShard;
                    break;
                case TutorialSubtitle.EnergyShardPickedUp:
                    activeSubtitle = energyShardPickedUp;
                    break;
                case TutorialSubtitle.Sanctuary:
                    activeSubtitle = sanctuary;
                    break;
                case TutorialSubtitle.FairyCircles:
                    activeSubtitle = fairyCircles;
                    break;
                case TutorialSubtitle.FairyCircleBoost:
                    activeSubtitle = fairyCircleBoost;
                    break;
                case TutorialSubtitle.RuinRepair:
                    activeSubtitle = ruinRepair;
                    break;
                case TutorialSubtitle.Collectables:
                    activeSubtitle = collectables;
                    break;
            }
        }

        /// <summary>
        /// Walk maps to the hold image, Sliding to tilt, and ActivateGliding to swipe-up.
        /// </summary>
        public enum TutorialState
        {
            Walk,
            ActivateSliding,
            DeactivateSliding,
            Sliding,
            ActivateGliding,
        };

        public enum TutorialSubtitle
        {
            ShieldPickup,
            EnergyShard,
            EnergyShardPickedUp,
            Sanctuary,
            FairyCircles,
            FairyCircleBoost,
            RuinRepair,
            Collectables,
        };

        /// <summary>
        /// Hides all four gesture images, including the one about to be chosen.
        /// </summary>
        private void DeactiveOtherImages()
        {
            swipeUp.SetActive(false);
            swipeDown.SetActive(false);
            hold.SetActive(false);
            tilt.SetActive(false);
        }

        private void DeactiveOtherSubtitles()
        {
            shieldPickup.SetActive(false);
            energyShard.SetActive(false);
            energyShardPickedUp.SetActive(false);
            sanctuary.SetActive(false);
            fairyCircles.SetActive(false);
            fairyCircleBoost.SetActive(false);
            ruinRepair.SetActive(false);
            collectables.SetActive(false);
        }

        public void ToggleTutorial(bool active)
        {
            tutorialActive = active;
        }

        /// <summary>
        /// Shows the hold image, as the Walk state does.
        /// </summary>
        public void Test()
        {
            ShowTutorial(TutorialState.Walk);
        }

        /// <summary>
        /// Expects TutorialSubtitleArgs. Any other EventArgs type makes the cast throw
        /// InvalidCastException, and a null argument throws NullReferenceException on the field
        /// read.
        /// </summary>
        public void ShowSubitle(System.EventArgs args)
        {
            TutorialSubtitleArgs tutArgs = (TutorialSubtitleArgs)args;
            ActivateSubtitle(tutArgs.tutorialSubtitle, tutArgs.time);
        }

        /// <summary>
        /// Tutorial events only select an image; subtitles go through ShowSubitle or
        /// ActivateSubtitle.
        /// </summary>
        protected override void onRaised(TutorialEventArgs args)
        {
            ShowTutorial(args.tutorialState);
        }
    }
}
