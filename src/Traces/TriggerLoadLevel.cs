/*
 * A trigger event whose entry raises the event carrying the configured scene name, wrapped in
 * StringEventArgs.
 */
using UnityEngine;

namespace Traces
{
    public class TriggerLoadLevel : TriggerEvent
    {
        [SerializeField]
        [Tooltip("Name of the scene file, without the file extension.")]
        private string levelName;

        protected override System.EventArgs getArgs()
        {
            return new StringEventArgs(levelName);
        }
    }
}
