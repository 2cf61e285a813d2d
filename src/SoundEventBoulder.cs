/*
 * Posts the boulder's rolling-start event, and on stop posts the wall-break event instead.
 */
using UnityEngine;

public class SoundEventBoulder : MonoBehaviour
{
    public void BoulderStart()
    {
        AkSoundEngine.PostEvent("SFX_Rolling_Boulder_Start", gameObject);
    }

    public void BoulderStop()
    {
        AkSoundEngine.PostEvent("SFX_Wall_Break", gameObject);
    }
}
