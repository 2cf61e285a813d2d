using System;
using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Contains event information for a boolean event
    /// </summary>
    public class BoolEventArgs : EventArgs
    {

        /// <summary>
        /// Set only by the constructor, so listeners cannot change it.
        /// </summary>
        public bool Boolean { get; private set; }

        /// <param name="boolean">Contains bool</param>
        public BoolEventArgs(bool boolean)
        {
            // The value is kept as given.
            Boolean = boolean;
        }
    }
}
