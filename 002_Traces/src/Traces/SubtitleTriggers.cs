using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Traces
{
    public class SubtitleTriggers : MonoBehaviour
    {
        [SerializeField]
        GameObject player;

        [SerializeField]
        private GameEvent subtitleEvent;

        [SerializeField]
        private TutorialUIManager.TutorialSubtitle subtitle;

        [SerializeField]
        private float timeShow;

        [SerializeField]
        private SaveSystem.UISaver saveScript;

        [SerializeField]
        private SaveSystem.UISaver.SubtitleSave showSubtitle;

        /// <summary>
        /// Any collider entering triggers this; the player field is not compared.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            // The save flag is set right after raising, so the subtitle shows once, even across
            // re-entries.
            if (!saveScript.getSubtitle(showSubtitle))
            {
                subtitleEvent.Raise(new TutorialSubtitleArgs(subtitle, timeShow));
                saveScript.setSubtitleTrue(showSubtitle);
            }
        }
    }
}
