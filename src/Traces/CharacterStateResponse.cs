/*
 * Runs per-state enter and exit responses: when a state event names a different state than the
 * last one seen, the old state's response exits before the new one's enters. lastState starts as
 * Walking, so a first Walking event triggers nothing.
 */
using UnityEngine;

namespace Traces
{
    public class CharacterStateResponse : EventListener<CharacterStateArgs>
    {
        [SerializeField]
        private StateResponse[] transitions;

        private CharacterState lastState = CharacterState.Walking;

        protected override void onRaised(CharacterStateArgs args)
        {
            var newState = args.State;
            if (newState != lastState)
            {
                exitState(lastState);
                enterState(newState);
                lastState = newState;
            }
        }

        private void enterState(CharacterState entering)
        {
            var toEnter = getResponseFor(entering);
            if (toEnter != null)
            {
                toEnter.EnterState();
            }
        }

        private void exitState(CharacterState exiting)
        {
            var toExit = getResponseFor(exiting);
            if (toExit != null)
            {
                toExit.ExitState();
            }
        }

        private StateResponse getResponseFor(CharacterState state)
        {
            // Returns the first entry with a matching state, so a duplicate state later in the
            // array is never used; no match returns null and that side is skipped.
            foreach (var transition in transitions)
            {
                if (transition.State == state)
                {
                    return transition;
                }
            }
            return null;
        }
    }
}
