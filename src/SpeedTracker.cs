/*
 * Turns the player rigidbody's speed into two smoothed values and sends them every physics step to
 * AkSoundEngine as Speed_Parameter and Height_Parameter. Other code sets the surfing, gliding and
 * falling flags through the three setters. Surfing drives the speed value, and gliding or falling
 * drives the height value. An inactive mode has a target of zero, so its value eases back toward
 * zero.
 */
using UnityEngine;

using UnityEngine.UI;

public class SpeedTracker : MonoBehaviour
{
    [SerializeField]
    private Rigidbody playerCharacter;

    [SerializeField]
    bool characterIsSurfing = true;
    [SerializeField]
    bool characterIsGliding = false;
    [SerializeField]
    bool characterIsFalling = false;

    [SerializeField]
    private float characterSurfingMaxSpeed = 30.0f;
    [SerializeField]
    private float characterFlyingMaxSpeed = 30.0f;

    private float surfSpeedNormalized = 0.0f;
    private float surfSpeedTarget = 0.0f;

    private float flyingSpeedNormalized = 0.0f;
    private float flyingSpeedTarget = 0.0f;

    private float rampAverageFraction = 0.0f;
    [SerializeField]
    private float rampAverageBias = 9.0f;

    // Start is called before the first frame update
    void Start()
    {
        // With the default bias of 9 the fraction is 0.1, so each step keeps 90% of the old value
        // and adds 10% of the target; rising from 0 toward a target of 1 it reads 0.1, 0.19,
        // 0.271.
        rampAverageFraction = 1f / (rampAverageBias + 1f);
        // Stored as reciprocals so FixedUpdate can multiply: with max 30, a speed of 15 m/s gives
        // 0.5, and speeds above max give values above 1. Start runs once, so from then on these
        // fields hold reciprocals.
        characterSurfingMaxSpeed = 1f / characterSurfingMaxSpeed;
        characterFlyingMaxSpeed = 1f / characterFlyingMaxSpeed;
    }

    void FixedUpdate()
    {
        if(characterIsSurfing)
        {
            // Surfing Parameter calculation ---
            surfSpeedTarget =
                playerCharacter.velocity.magnitude * characterSurfingMaxSpeed;
        }
        else
        {
            surfSpeedTarget = 0.0f;
        }

        surfSpeedNormalized = (surfSpeedNormalized * rampAverageBias + surfSpeedTarget) * rampAverageFraction;

        if(characterIsGliding || characterIsFalling)
        {
            // Flying Parameter calculation ---
            flyingSpeedTarget =
                playerCharacter.velocity.magnitude * characterFlyingMaxSpeed;
        }
        else
        {
            flyingSpeedTarget = 0.0f;
        }

        flyingSpeedNormalized = (flyingSpeedNormalized * rampAverageBias + flyingSpeedTarget) * rampAverageFraction;

        AkSoundEngine.SetRTPCValue("Speed_Parameter", surfSpeedNormalized);
        AkSoundEngine.SetRTPCValue("Height_Parameter", flyingSpeedNormalized);
    }


    public void SetCharacterIsSurfing(bool status) 
    {
        this.characterIsSurfing = status;
    }

    public void SetCharacterIsGliding(bool status)
    {
        this.characterIsGliding = status;
    }

    public void SetCharacterIsFalling(bool status)
    {
        this.characterIsFalling = status;
    }
}
