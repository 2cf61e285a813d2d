/*
 * Activates the first or second trail object when a trail event carries ID 1 or 2. Other IDs are
 * ignored, and nothing here deactivates a trail.
 */
using UnityEngine;

namespace Traces
{
    public class TrailBehavior : EventListener<TrailArgs>
    {
        [SerializeField] private GameObject firstTrail; 
        [SerializeField] private GameObject secondTrail;
        protected override void onRaised(TrailArgs args)
        {
            if (args.ID == 1)
            {
                firstTrail.SetActive(true);
            }
            if (args.ID == 2)
            {
                secondTrail.SetActive(true);
            }
        }
    }
}
