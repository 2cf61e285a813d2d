/*
 * Typed listener base that accepts only arguments of type T. Matching arguments are cast and
 * passed to onRaised(T). Raising without arguments, or with a mismatched type, logs a warning
 * naming T instead.
 */
using System;
using UnityEngine;

namespace Traces
{
    public abstract class EventListener<T> : EventListener where T : EventArgs
    {
        protected override void onRaised()
        {
            // An empty received type gives the same warning as a null argument.
            logWrongArguments(string.Empty);
        }

        protected abstract void onRaised(T args);

        /// <summary>
        /// Args of type T reach onRaised(T); other args are warned with their type name, null
        /// args with an empty one.
        /// </summary>
        protected override void onRaised(EventArgs eventArg)
        {
            T args = eventArg as T;
            if (args != null)
            {
                onRaised(args);
            }
            else
            {
                logWrongArguments(eventArg != null ? eventArg.GetType().Name : string.Empty);
            }
        }

        private void logWrongArguments(string recievedType)
        {
            string requiresArgs = Strings.RequiresArgs;
            // Without a received type the second half of the message is omitted, e.g. "...argument
            // of type: MyArgs." alone.
            string recievedArgs = recievedType != string.Empty ? Strings.RecievedArgs : string.Empty;
            Debug.LogWarningFormat(Strings.WrongArgsFormat,
                               requiresArgs, typeof(T).Name,
                               recievedArgs, recievedType);
        }
    }
}
