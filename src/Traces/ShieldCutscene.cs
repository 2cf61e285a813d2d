/*
 * Drives a cutscene blink of the shield rings' emission. BlinkTheShield starts a run and can take
 * speed, power and blink count from a comma-separated string. Update then ping-pongs each ring's
 * _emissionPower between 1 and blinkPower until the run's time is used up, and after that sets it
 * to 0. Start must have cached the renderers before the first blink runs.
 */
using System.Globalization;
using UnityEngine;

namespace Traces
{
    public class ShieldCutscene : MonoBehaviour
    {
        [SerializeField] private GameObject shield;
        [SerializeField] private GameObject[] shieldRings;
        private Renderer[] rends;
        private Renderer shieldRend;

        private bool blinkShieldCutscene;
        private float cutScenePingpongTime;
        private float cutSceneTime;

        [SerializeField] float blinkSpeed;
        [SerializeField] float blinkPower;
        [SerializeField] float numberOfBlinks;

        // Start is called before the first frame update
        void Start()
        {
            rends = new Renderer[shieldRings.Length];
            //getting all the renderers from the shield rings...
            for (int i = 0; i < shieldRings.Length; i++)
            {
                rends[i] = shieldRings[i].GetComponent<Renderer>();
            }
            shieldRend = shield.GetComponent<Renderer>();

        }


        void Update()
        {
            if (blinkShieldCutscene)
            {
                // Each blink rises and falls, so a run lasts numberOfBlinks * 2 / blinkSpeed
                // seconds; with 3 blinks at speed 2 that is 3 seconds.
                if (cutSceneTime < numberOfBlinks * 2 / blinkSpeed)
                {
                    cutSceneTime += Time.deltaTime;
                    cutScenePingpongTime += Time.deltaTime;
                    // Scaling time by (blinkPower - 1) matches the ping-pong length, so each rise
                    // takes 1 / blinkSpeed seconds whatever the power. With power 5, the
                    // transition climbs from 1 to 5 and back.
                    float transition = 1 + Mathf.PingPong(cutScenePingpongTime * (blinkPower - 1) * blinkSpeed, blinkPower - 1);

                    for (int i = 0; i < shieldRings.Length; i++)
                    {
                        rends[i].material.SetFloat("_emissionPower", transition);
                    }
                }
                else
                {
                    for (int i = 0; i < shieldRings.Length; i++)
                    {
                        rends[i].material.SetFloat("_emissionPower", 0);
                    }

                }
            }
        }
        public void BlinkTheShield(string speedPowerNumber)
        {
            blinkShieldCutscene = true;
            cutSceneTime = 0;
            cutScenePingpongTime = 0;

            if(!string.IsNullOrEmpty(speedPowerNumber))
            {
                string[] parts = speedPowerNumber.Split(',');
                // Decimals take a point whatever the device's culture, as the comma splits.
                blinkSpeed = float.Parse(parts[0], CultureInfo.InvariantCulture);
                blinkPower= float.Parse(parts[1], CultureInfo.InvariantCulture);
                numberOfBlinks = float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
        }
    }
}
