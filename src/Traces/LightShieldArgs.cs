using System;
using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Contains information about the light shield
    /// </summary>
public class LightShieldArgs : EventArgs
    {

        /// <summary>
        /// Amount of rings active currently
        /// </summary>
        public int Rings { get; private set; }

        /// <param name="rings">Number or rings</param>
        public LightShieldArgs(int rings)
        {
            // Rings is the number of shield rings active now.
            Rings = rings;
        }
    }
}
