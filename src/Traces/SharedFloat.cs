using UnityEngine;

namespace Traces
{
    /// <summary>
    /// A float asset shared by every script that references it.
    /// </summary>
    public class SharedFloat : ScriptableObject
    {
        public float Value;
    }
}
