/*
 * Raises a configured event whenever any collider enters this object's trigger; Start forces the
 * collider to be a trigger. Subclasses supply a payload by overriding getArgs. A null payload
 * raises the event without arguments, and an unset event means nothing happens.
 */
using UnityEngine;

namespace Traces
{
    [RequireComponent(typeof(Collider))]
    public class TriggerEvent : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The event to raise when trigger is entered")]
        private GameEvent raisedEvent;

        private void Start()
        {
            GetComponent<Collider>().isTrigger = true;
        }

        private void OnTriggerEnter()
        {
            if (raisedEvent != null)
            {
                System.EventArgs args = getArgs();

                if (args != null)
                {
                    raisedEvent.Raise(args);
                }
                else
                {
                    raisedEvent.Raise();
                }
            }
        }

        protected virtual System.EventArgs getArgs()
        {
            return null;
        }
    }
}
