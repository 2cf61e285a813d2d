using System;

namespace Traces
{
    /// <summary>
    /// Contains information about items that have been picked up
    /// </summary>
    public class PickedupArgs : EventArgs
    {

        /// <summary>
        /// Number of items picked up
        /// </summary>
        public int Amount { get; private set; }

        /// <param name="amount"></param>
        public PickedupArgs(int amount)
        {
            // Amount is set once and only read by listeners.
            Amount = amount;
        }
    }
}
