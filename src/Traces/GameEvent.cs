/*
 * Asset acting as a broadcast channel: Raise() notifies OnRaised subscribers and Raise(EventArgs)
 * notifies OnRaisedArgs subscribers, each list independently.
 */
using System;
using UnityEngine;

namespace Traces
{
    [CreateAssetMenu(fileName = Strings.EventFileName, menuName = Strings.EventMenuName)]
    public class GameEvent : CommentableScriptableObject
    {
        public event Action OnRaised;
        public event Action<EventArgs> OnRaisedArgs;

        public void Raise()
        {
            // An event with no subscribers is null, so invoking it unchecked would throw.
            if (OnRaised != null)
            {
                OnRaised();
            }
        }

        public void Raise(EventArgs eventArg)
        {
            if (OnRaisedArgs != null)
            {
                OnRaisedArgs(eventArg);
            }
        }
    }
}
