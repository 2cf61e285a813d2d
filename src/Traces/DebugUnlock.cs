/*
 * Switches between joystick and hold-input controls, and reveals debugTools after three activating
 * toggles in quick succession. Each activating toggle resets a one-second window that Update
 * counts down; a toggle after the window lapses restarts the count at 1.
 */
using UnityEngine;

namespace Traces
{
    public class DebugUnlock : MonoBehaviour
    {
        [SerializeField] GameObject debugTools;
        [SerializeField] GameObject holdInputRig;
        [SerializeField] GameObject playerCharacter;
        [SerializeField] GameObject joystick;
        private int numberOfActivateClicks;
        private float timeLeft;

        // Start is called before the first frame update
        void Start()
        {
            joystick.SetActive(true);
            holdInputRig.SetActive(false);
            // Starts in joystick mode, the same arrangement ToggleControls(true) sets.
            playerCharacter.GetComponent<CharacterRotationMovement>().enabled = false ;
        }

        // Update is called once per frame
        void Update()
        {
            if (timeLeft >= 0) {
                timeLeft -= Time.deltaTime;
            }
        }

        public void ToggleControls(bool value)
        {
            joystick.SetActive(value);
            holdInputRig.SetActive(!value);
            playerCharacter.GetComponent<CharacterRotationMovement>().enabled = !value;
        }

        public void ToggleActive(bool value)
        {

            if (!value) {
                debugTools.SetActive(value);
                numberOfActivateClicks = 0;
            }
            else {
                if (timeLeft < 0) {
                    numberOfActivateClicks = 1;
                }
                else {
                    numberOfActivateClicks += 1;
                }

                // Example: toggles at 0, 0.5 and 0.9 seconds reach 3 and show the tools; a fourth
                // quick toggle makes 4 and changes nothing.
                if (numberOfActivateClicks == 3) {
                    debugTools.SetActive(value);
                }

                timeLeft = 1;
            }

        }
    }
}
