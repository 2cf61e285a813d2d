// Stand-in for the navigation system (UnityEngine.AI): a NavMeshAgent that takes a destination only
// while it stands on the NavMesh. The stand-in has no NavMesh, so the host says whether it does; the
// agent does not walk.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        /// <summary>Set by the host; false until then.</summary>
        public bool isOnNavMesh { get; set; }
        public Vector3 destination { get; private set; }

        /// <summary>False, with the engine's error, for an agent inactive or off the NavMesh.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled || !isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            destination = target;
            return true;
        }
    }
}
