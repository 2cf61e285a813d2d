/*
 * Concrete listener that forwards every raise of its GameEvent to an inspector-configured
 * ArgEvent, passing the argument, or null when raised without one.
 */
using System;
using UnityEngine;

namespace Traces
{
    public class EventResponder : EventListener
    {
        [SerializeField]
        private ArgEvent response;

        protected override void onRaised()
        {
            if (response != null)
            {
                response.Invoke(null);
            }
        }

        protected override void onRaised(EventArgs eventArg)
        {
            if (response != null)
            {
                response.Invoke(eventArg);
            }
        }
    }
}
