using System;
using UnityEngine;
using static Traces.CharacterStateManager;

namespace Traces
{
    /// <summary>
    /// Contains the information of an input event
    /// </summary>
    public class InputEventArgs : EventArgs
    {

        /// <summary>
        /// The axes that the character will move. Usually
        /// transform.right and transform.forward with multipliers
        /// </summary>
        public Vector3 MovementAxes { get; set; }

        /// <summary>
        /// The distance that will be moved
        /// </summary>
        public float MoveDistance { get; private set; }

        /// <param name="movementAxes">The axes of movement</param>
        /// <param name="moveDistance">The distance to be moved</param>
        public InputEventArgs(Vector3 movementAxes, float moveDistance)
        {
            // MovementAxes keeps a public setter so listeners can change it, while MoveDistance is
            // fixed at construction.
            MovementAxes = movementAxes;
            MoveDistance = moveDistance;
        }
    }
}
