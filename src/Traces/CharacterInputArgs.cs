using System;
using static Traces.CharacterStateManager;

namespace Traces
{
    /// <summary>
    /// Character input event information
    /// </summary>
    public class CharacterInputArgs : EventArgs
    {
        /// <summary>
        /// What type of input was received
        /// </summary>
        public Input Input { get; private set; }

        /// <param name="input">Input type</param>
        public CharacterInputArgs(CharacterStateManager.Input input)
        {
            // The input type comes from the nested Input enum of CharacterStateManager, brought in
            // by the static using.
            Input = input;
        }
    }
}
