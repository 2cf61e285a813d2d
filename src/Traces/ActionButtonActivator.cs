/*
 * Shows or hides the assigned button object whenever an in-range event arrives, following its
 * inRange flag.
 */
using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Activates the l-ctrl and l-t button
    /// </summary>
    public class ActionButtonActivator : EventListener<EventButtonArgs>
    {
        /// <summary>
        /// Must be assigned in the inspector, because Activate dereferences it.
        /// </summary>
        [SerializeField] private GameObject but = null;
        override protected void onRaised(EventButtonArgs args)
        {
            Activate(args.inRange);
        }

        public void Activate(bool yn)
        {
            but.SetActive(yn);
        }
    }
}
