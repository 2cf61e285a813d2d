using UnityEngine;

namespace Traces
{
    /// <summary>
    /// Sends energy from here to a target: the energy particle system flies there over flyTime
    /// seconds, while the emitter's own object stays where it is.
    /// </summary>
    public class EnergyEmitter : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem energy;

        [SerializeField]
        private float flyTime = 1f;

        private Transform target;
        private float flown;
        private bool removeOnArrival;

        public void Emit(Transform target)
        {
            Emit(target, false);
        }

        /// <summary>
        /// With removeOnArrival the emitter's object is destroyed once the energy has arrived, for
        /// a one-shot emitter that the caller has detached.
        /// </summary>
        public void Emit(Transform target, bool removeOnArrival)
        {
            this.target = target;
            this.removeOnArrival = removeOnArrival;
            flown = 0;
            energy.transform.position = transform.position;
            energy.Play();
        }

        private void Update()
        {
            if (target == null)
            {
                return;
            }
            flown += Time.deltaTime;
            energy.transform.position = Vector3.Lerp(transform.position, target.position, flown / flyTime);
            if (flown >= flyTime)
            {
                target = null;
                energy.Stop();
                if (removeOnArrival)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
