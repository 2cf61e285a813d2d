/*
 * Each tilt event shifts the object along world x by a hundredth of the tilt value, so a value of
 * 50 moves it 0.5 units.
 */
using UnityEngine;

namespace Traces
{
    public class TiltMovement : EventListener<TiltInputArgs>
    {
        public void Move(float amount)
        {
            transform.position = new Vector3(transform.position.x + amount * 0.01f, transform.position.y, transform.position.z);
        }

        protected override void onRaised(TiltInputArgs args)
        {
            Move(args.tiltInput);
        }
    }
}
