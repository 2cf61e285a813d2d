/*
 * Empty component with no fields or callbacks, so it adds no behaviour to its object.
 */
using UnityEngine;

namespace Traces
{
    public class SpawnPoint : MonoBehaviour
    {
    }
}
