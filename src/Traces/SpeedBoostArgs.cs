/*
 * Carries no data; raising an event with it is the whole signal.
 */
using System;
using UnityEngine;

namespace Traces
{
    public class SpeedBoostArgs : System.EventArgs
    {
        public SpeedBoostArgs()
        {
        }
    }
}
