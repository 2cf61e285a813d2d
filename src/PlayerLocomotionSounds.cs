/*
 * Each method posts one fixed, named sound event on this GameObject, covering footsteps, shield
 * pickup, sliding, surfing, landing, gliding and dying. They take no arguments and keep no state,
 * so calls can come in any order and may repeat. The surfing methods reuse the sliding events:
 * SurfingStart and Surfing post the same events as SlidingStart and Sliding, and SurfingStop posts
 * Player_Sliding_Stop.
 */
using UnityEngine;

public class PlayerLocomotionSounds : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void FootstepStart()
    {
        AkSoundEngine.PostEvent("Player_Footsteps_Start", gameObject);
    }

    private void Footstep()
    {
        AkSoundEngine.PostEvent("Player_Footsteps", gameObject);
    }

    private void PickupShield()
    {
        AkSoundEngine.PostEvent("Player_Pickup_Shield", gameObject);
    }

    private void SlidingStart()
    {
        AkSoundEngine.PostEvent("Player_Sliding_Start", gameObject);
    }
    private void Sliding()
    {
        AkSoundEngine.PostEvent("Player_Sliding", gameObject);
    }

    private void SurfingStart()
    {
        AkSoundEngine.PostEvent("Player_Sliding_Start", gameObject);
    }

    private void Surfing()
    {
        AkSoundEngine.PostEvent("Player_Sliding", gameObject);
    }

    private void SurfingStop()
    {
        AkSoundEngine.PostEvent("Player_Sliding_Stop", gameObject);
    }

    private void Dying()
    {
        AkSoundEngine.PostEvent("Player_Dying", gameObject);
    }

    private void Landing()
    {
        AkSoundEngine.PostEvent("Player_Landing", gameObject);
    }

    private void Gliding()
    {
        AkSoundEngine.PostEvent("Player_Gliding", gameObject);
    }

    private void GlidingStop()
    {
        AkSoundEngine.PostEvent("Player_Gliding_Stop", gameObject);
    }

    private void StopSliding()
    {
        // This name has no Player_ prefix, so it is a different event from the Player_Sliding_Stop
        // posted by SurfingStop.
        AkSoundEngine.PostEvent("Sliding_Stop", gameObject);
    }

    private void SlidingLanding()
    {
        AkSoundEngine.PostEvent("Player_Sliding_Landing", gameObject);
    }
}
