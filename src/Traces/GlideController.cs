/*
 * A MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Traces
{
    public class GlideController : MonoBehaviour
    {
    }
}
