/*
 * Two inspector-driven ways of reacting to state changes. CharacterStateTransition watches one
 * target state and fires its enter event when the state becomes the target and its exit event when
 * it leaves; stateActive stops repeated events from firing twice. StateResponse is a serializable
 * enter/exit pair keyed by a state, used as an array element by CharacterStateResponse.
 */
using UnityEngine;

namespace Traces
{
    public class CharacterStateTransition : EventListener<CharacterStateArgs>
    {
        [SerializeField]
        private CharacterState targetState;
        [SerializeField]
        private UnityEngine.Events.UnityEvent OnStateEnter;
        [SerializeField]
        private UnityEngine.Events.UnityEvent OnStateExit;

        /// <summary>
        /// Starts false, so the enter event fires on the first event that names the target state.
        /// </summary>
        private bool stateActive = false;

        protected override void onRaised(CharacterStateArgs args)
        {
            if (stateActive && args.State != targetState)
            {
                if (OnStateExit != null)
                {
                    OnStateExit.Invoke();
                }

                stateActive = false;
            }
            else if (args.State == targetState && !stateActive)
            {
                if (OnStateEnter != null)
                {
                    OnStateEnter.Invoke();
                }

                stateActive = true;
            }
        }
    }

    [System.Serializable]
    public class StateResponse
    {
        [SerializeField]
        private CharacterState state;
        [SerializeField]
        private UnityEngine.Events.UnityEvent OnStateEnter;
        [SerializeField]
        private UnityEngine.Events.UnityEvent OnStateExit;

        public CharacterState State
        {
            get { return state; }
        }

        public void EnterState()
        {
            if (OnStateEnter != null)
            {
                OnStateEnter.Invoke();
            }
        }

        public void ExitState()
        {
            if (OnStateExit != null)
            {
                OnStateExit.Invoke();
            }
        }

        /// <summary>
        /// Hashes by state alone, so two responses for the same state share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return state.GetHashCode();
        }
    }
}
