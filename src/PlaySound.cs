/*
 * Posts the sound event named by the caller on this GameObject.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public void PlaySoundFile(string soundFileName)
    {
        AkSoundEngine.PostEvent(soundFileName, gameObject);
    }
}
