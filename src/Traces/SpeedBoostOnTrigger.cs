/*
 * Raises the speed boost event whenever this object's trigger meets a collider tagged SpeedBoost,
 * reusing one SpeedBoostArgs instance. On the first such hit recorded by the UISaver, it also
 * raises the FairyCircleBoost tutorial subtitle for 10 seconds and saves it as shown, so it does
 * not repeat.
 */
using UnityEngine;

namespace Traces
{
    [RequireComponent(typeof(Collider))]
    public class SpeedBoostOnTrigger : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Event to raise to apply a speed boost")]
        private GameEvent speedBoostEvent;
        [SerializeField]
        private GameEvent tutorialSubtitle;

        [SerializeField]
        private SaveSystem.UISaver saveScript;

        private SpeedBoostArgs speedArgs = new SpeedBoostArgs();


        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("SpeedBoost"))
            {
                // Raise the event passing the reference to the boost script that we want to spawn
                speedBoostEvent.Raise(speedArgs);

                if (!saveScript.getSubtitle(SaveSystem.UISaver.SubtitleSave.FairyCircleBoost))
                {
                    tutorialSubtitle.Raise(new TutorialSubtitleArgs(TutorialUIManager.TutorialSubtitle.FairyCircleBoost, 10f));
                    saveScript.setSubtitleTrue(SaveSystem.UISaver.SubtitleSave.FairyCircleBoost);
                }

            }
        }
    }
}
