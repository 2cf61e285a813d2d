/*
 * Event payload wrapping a single string, set once in the constructor and read-only afterwards.
 */
using System;
using UnityEngine;

namespace Traces
{
    public class StringEventArgs : System.EventArgs
    {
        public StringEventArgs(string argument)
        {
            Argument = argument;
        }
        
        public string Argument { get; private set; }
    }
}
