using System;

namespace Traces
{
    /// <summary>
    /// Used in event dispatching, contains information about character state
    /// </summary>
    public class CharacterStateArgs : EventArgs
    {
        /// <summary>
        /// The state of the character
        /// </summary>
        public CharacterState State { get; private set; }

        /// <param name="state">State of the character</param>
        public CharacterStateArgs(CharacterState state)
        {
            // The state is set once here; MusicStateEvent switches on it.
            State = state;
        }
    }
}
