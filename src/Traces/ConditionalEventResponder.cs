/*
 * Routes each bool event to one of two UnityEvents set in the inspector: trueResponse when the
 * flag is true, falseResponse otherwise, skipping a response that is null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Traces
{
    public class ConditionalEventResponder : EventListener<BoolEventArgs>
    {
        [SerializeField] private UnityEvent trueResponse;
        [SerializeField] private UnityEvent falseResponse;

        protected override void onRaised(BoolEventArgs args)
        {
            if (args.Boolean) {
                if (trueResponse != null) {
                    trueResponse.Invoke();
                }
            }
            else {
                if (falseResponse != null) {
                    falseResponse.Invoke();
                }
            }
        }
    }
}
