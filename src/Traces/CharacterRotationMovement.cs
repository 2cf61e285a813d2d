/*
 * Passes the horizontal axis of each input event to CharacterMovement as a tilt rotation input.
 */
using UnityEngine;

namespace Traces
{
    public class CharacterRotationMovement : EventListener<InputEventArgs>
    {
        [SerializeField] CharacterMovement characterMovementComponent;

        protected override void onRaised(InputEventArgs args)
        {
            characterMovementComponent.ReceiveRotationInput(args.MovementAxes.x);
        }
    }

}
