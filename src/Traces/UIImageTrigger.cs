/*
 * Shows a tutorial image the first time a collider enters this trigger and briefly slows the game
 * around it. OnTriggerEnter asks UISaver whether the image was already shown and, for gliding
 * tutorials, whether gliding is unlocked. If the image is new, it raises the tutorial event,
 * records the image as shown and starts SlowForSeconds. That coroutine holds the time scale at
 * 0.05 for two real seconds and then restores it.
 */
using System.Collections;
using System.Collections.Generic;
using Traces.SaveSystem;
using UnityEngine;

namespace Traces
{
    public class UIImageTrigger : MonoBehaviour
    {
        [SerializeField] private GameObject player;
        [SerializeField] private GameEvent tutorialImageEvent;
        [SerializeField] private TutorialUIManager.TutorialState image;

        [SerializeField] private UISaver saveScript;
        [SerializeField] private UISaver.ImageSave showImage;

        [SerializeField] private GameObject characterStateManager;

        [SerializeField] private bool isGlidingTutorial;

        private CharacterStateManager characterStateManagerScript;
        /// <summary>
        /// Stays true unless this is a gliding tutorial, so other triggers are never blocked by it.
        /// </summary>
        private bool glidingState = true;
        /// <summary>
        /// Shared by every trigger and taken only while time is not already slowed, so a trigger
        /// entered during another's slow motion does not bring the slowed scale back.
        /// </summary>
        private static float originalTimeScale = 1f;
        // Start is called before the first frame update
        void Start()
        {
            if (characterStateManager != null && isGlidingTutorial)
            {
                characterStateManagerScript = characterStateManager.GetComponent<CharacterStateManager>();
            }
        }
        
        IEnumerator SlowForSeconds(float pauseDuration)
        {
            AkSoundEngine.PostEvent("SFX_Shrine_Enter", gameObject);
            if (Time.timeScale != 0.05f) originalTimeScale = Time.timeScale;
            // Game time runs at 5% of normal speed during the pause.
            Time.timeScale = 0.05f;
            // The physics step shrinks with time, 0.02 * 0.05 = 0.001 seconds, so physics keeps
            // pace with the slowed game.
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            float t = 0f;
            while (t < pauseDuration)
            {
                yield return null;
                // Counts unscaled time, so the wait lasts the given number of real seconds despite
                // the slowdown.
                t += Time.unscaledDeltaTime;
            }

            Time.timeScale = originalTimeScale;
            // The fixed step returns to 0.02 rather than to a saved value.
            Time.fixedDeltaTime = 0.02f;
            AkSoundEngine.PostEvent("SFX_Shrine_Exit", gameObject);
        }

        void OnTriggerEnter(Collider other)
        {
            if (characterStateManager != null && isGlidingTutorial)
            {
                glidingState = characterStateManagerScript.GetGlidingUnlocked();
            }
            // Already-shown images are skipped, so each image appears at most once per UISaver
            // record. Any collider entering can set this off.
            if (!saveScript.getImage(showImage) && glidingState)
            {
                tutorialImageEvent.Raise(new TutorialEventArgs(image));
                saveScript.setImageTrue(showImage);
                StartCoroutine(SlowForSeconds(2f));
                
            }
        }
    }
}
