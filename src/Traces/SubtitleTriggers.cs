/*
 * Shows a tutorial subtitle only once. When the assigned player object enters this trigger and the
 * UISaver has not recorded showSubtitle, it raises the subtitle event with the chosen subtitle and
 * duration, then records it.
 */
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
        /// Only the player entering triggers this.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            // Compares the collider's own GameObject, so a collider on a child of the player does
            // not match.
            if (other.gameObject == player && !saveScript.getSubtitle(showSubtitle))
            {
                subtitleEvent.Raise(new TutorialSubtitleArgs(subtitle, timeShow));
                saveScript.setSubtitleTrue(showSubtitle);
            }
        }
    }
}
