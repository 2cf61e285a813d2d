/*
 * Shows how many of three evil shards are collected: on each pickup event it lights the first
 * numberOfPickedUp indicators green and the rest black, then fades all of them out over four
 * seconds. The event only stores the count and restarts the timer; Update does the coloring every
 * frame while show is true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Traces
{
    public class CollectablesUI : EventListener<EvilShardsPickedUpArgs>
    {
        [SerializeField] private Image background1;
        [SerializeField] private Image innerLight1;
        [SerializeField] private Image background2;
        [SerializeField] private Image innerLight2;
        [SerializeField] private Image background3;
        [SerializeField] private Image innerLight3;
        private bool show;
        private int numberOfPickedUp;
        private Color green = Color.green;
        private Color black = Color.black;
        private float timer;

        void Update()
        {
            if (show) {
                timer -= Time.deltaTime;
                Color activeEvilShard = green;
                // Alpha is timer / 4, so it starts at 1 and fades linearly; with 2 seconds left
                // alpha is 0.5. Color is a struct, so the green and black fields stay unchanged.
                activeEvilShard.a = (timer * 0.25f);
                Color inactiveEvilShard = black;
                inactiveEvilShard.a = (timer * 0.25f);

                // Only counts 1 to 3 recolor; any other count leaves the images as they were while
                // the timer still runs.
                if (numberOfPickedUp == 1) {
                    background1.color = activeEvilShard;
                    innerLight1.color = activeEvilShard;
                    background2.color = inactiveEvilShard;
                    innerLight2.color = inactiveEvilShard;
                    background3.color = inactiveEvilShard;
                    innerLight3.color = inactiveEvilShard;
                }
                else if (numberOfPickedUp == 2) {
                    background1.color = activeEvilShard;
                    innerLight1.color = activeEvilShard;
                    background2.color = activeEvilShard;
                    innerLight2.color = activeEvilShard;
                    background3.color = inactiveEvilShard;
                    innerLight3.color = inactiveEvilShard;
                }
                else if (numberOfPickedUp == 3) {
                    background1.color = activeEvilShard;
                    innerLight1.color = activeEvilShard;
                    background2.color = activeEvilShard;
                    innerLight2.color = activeEvilShard;
                    background3.color = activeEvilShard;
                    innerLight3.color = activeEvilShard;
                }

                // Checked after coloring, so the frame in which the timer passes zero still writes
                // colors.
                if (timer < 0) {
                    show = false;
                }
            }
        }

        protected override void onRaised(EvilShardsPickedUpArgs args)
        {
            numberOfPickedUp = args.NumberOfPickedUp;
            show = true;
            // A new pickup during a fade restarts it at full alpha with the new count.
            timer = 4;
        }
    }
}
