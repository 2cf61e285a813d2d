using UnityEngine;

namespace Traces
{
    /// <summary>
    /// A Vector3 asset shared by every script that references it.
    /// </summary>
    public class SharedVector3 : ScriptableObject
    {
        public Vector3 Value;
    }
}
