/*
 * Serializable UnityEvent carrying EventArgs, so responses wired in the inspector receive the
 * event's argument.
 */
using UnityEngine.Events;
using System;

namespace Traces
{
    [Serializable] public class ArgEvent : UnityEvent<EventArgs> { }
}
