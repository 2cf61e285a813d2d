/*
 * Event payload carrying one float tilt value, fixed at construction and read-only afterwards.
 */
using System;
using UnityEngine;

namespace Traces
{
    public class TiltInputArgs : System.EventArgs
    {
        public TiltInputArgs(float tiltInput)
        {
            this.tiltInput = tiltInput;
        }
        
        public float tiltInput { get; private set; }
    }
}
