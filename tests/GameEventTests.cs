/*
 * Checks GameEvent delivery. A raise reaches each enabled ConditionalEventResponder and
 * EventResponder listening to it, with its arguments. A ConditionalEventResponder given the wrong
 * argument type, or none, logs a warning naming the type it needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Traces.Tests
{
    public class GameEventTests : EngineTest
    {
        [Fact]
        public void RaisedEventReachesEnabledListenersWithTheirArgs()
        {
            var raised = Event();
            int yes = 0, no = 0, disabledCalls = 0;
            var yesEvent = new UnityEvent();
            yesEvent.AddListener(() => yes++);
            var noEvent = new UnityEvent();
            noEvent.AddListener(() => no++);
            var other = new UnityEvent();
            other.AddListener(() => disabledCalls++);
            Make<ConditionalEventResponder>("conditional", null, ("listened", raised), ("trueResponse", yesEvent), ("falseResponse", noEvent));
            var disabled = Make<ConditionalEventResponder>("disabled", null, ("listened", raised), ("trueResponse", other), ("falseResponse", other));
            // It is disabled after Make has enabled it, so its shared listener must stay at zero
            // calls.
            disabled.enabled = false;
            var received = new List<EventArgs>();
            var response = new ArgEvent();
            response.AddListener(received.Add);
            Make<EventResponder>("responder", null, ("listened", raised), ("response", response));

            var args = new BoolEventArgs(true);
            raised.Raise(args);
            raised.Raise(new BoolEventArgs(false));
            // A raise with no arguments reaches the EventResponder as null, while the first
            // argument arrives as the very same instance.
            raised.Raise();

            Assert.Equal((1, 1, 0), (yes, no, disabledCalls));
            Assert.Equal(new EventArgs[] { args, received[1], null }, received);
        }

        [Fact]
        public void WrongOrMissingArgsAreWarnedWithTheirType()
        {
            var raised = Event();
            Make<ConditionalEventResponder>("conditional", null, ("listened", raised));

            // Each of the three raises logs one warning. Only the wrong type adds the received
            // type's name; a raise with no arguments and one with null give the same message.
            raised.Raise(new PickedupArgs(1));
            raised.Raise();
            raised.Raise(null);

            Assert.Equal(new[]
            {
                "The called event requires an argument of type: BoolEventArgs. Recieved arguments of type: PickedupArgs",
                "The called event requires an argument of type: BoolEventArgs.",
                "The called event requires an argument of type: BoolEventArgs.",
            }, Logs);
        }
    }
}
