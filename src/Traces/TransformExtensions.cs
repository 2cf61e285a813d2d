using UnityEngine;

namespace Traces
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Takes the other's world position and rotation; parent and scale stay as they are.
        /// </summary>
        public static void CopyFrom(this Transform transform, Transform other)
        {
            transform.position = other.position;
            transform.rotation = other.rotation;
        }
    }
}
