/*
 * Each time this object is enabled, it tells the ShieldCutscene on another object to blink,
 * passing a configured string; Awake caches that component before OnEnable runs.
 */
using UnityEngine;

namespace Traces {
    public class BlinkShield : MonoBehaviour
    {
        [SerializeField] private GameObject unusedShield;
        [SerializeField] private string blinkShieldInput;

        ShieldCutscene cutsceneScript;

        void Awake() {
            cutsceneScript = unusedShield.GetComponent<ShieldCutscene>();
        }

        private void OnEnable() {
            cutsceneScript.BlinkTheShield(blinkShieldInput);
        }
    }
}
