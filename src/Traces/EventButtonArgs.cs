/*
 * Carries whether something is in range, set once at construction.
 */
using System;

namespace Traces
{
public class EventButtonArgs : EventArgs
    {

        public bool inRange { get; private set; }

        public EventButtonArgs(bool inRange)
        {
            this.inRange = inRange;
        }
    }
}
