/*
 * Holds an ObjectPool and a BoostDisplay as public fields, with no behavior of its own.
 */
using UnityEngine;

namespace Traces.SaveSystem
{
    public class BoostDisplayHolder : MonoBehaviour
    {
        public ObjectPool objectPool;
        public BoostDisplay boostDisplay;
    }
}
