/*
 * Deactivates this object and anything not tagged Player that collides with it; if that other
 * object is tagged Boulder, BoulderStop is also called on its SoundEventBoulder.
 */
using UnityEngine;

namespace Traces
{
    public class Smashable : MonoBehaviour
    {
        private void OnCollisionEnter(Collision collision)
        {
            if (!collision.gameObject.CompareTag("Player"))
            {

                gameObject.SetActive(false);
                collision.gameObject.SetActive(false);

                if (collision.gameObject.CompareTag("Boulder"))
                {
                    collision.gameObject.GetComponent<SoundEventBoulder>().BoulderStop();
                }
            }
        }
    }
}
