/*
 * MonoBehaviour base that subscribes to a GameEvent asset while enabled and unsubscribes on
 * disable. Both raise paths end in onRaised, and the argument overload ignores its argument by
 * default.
 */
using System;
using UnityEngine;

namespace Traces
{
    public abstract class EventListener : MonoBehaviour
    {
        [SerializeField]
        private GameEvent listened;

        protected virtual void OnEnable()
        {
            listened.OnRaised += onRaised;
            listened.OnRaisedArgs += onRaised;
        }

        protected virtual void OnDisable()
        {
            // Unsubscribing keeps the asset, whose lifetime is separate from this component, from
            // calling a disabled listener.
            listened.OnRaised -= onRaised;
            listened.OnRaisedArgs -= onRaised;
        }

        protected abstract void onRaised();

        protected virtual void onRaised(EventArgs eventArg)
        {
            onRaised();
        }
    }
}
