/*
 * Listens for a boolean event: true switches player_state to GameMenu and posts the pause sound,
 * while false switches it back to InGame and posts the resume sound.
 */
using System;
using UnityEngine;
using Traces;

public class SoundPauser: EventListener<BoolEventArgs>
{
   
    public void PauseSound()
    {
        AkSoundEngine.SetState("player_state", "GameMenu");   
        AkSoundEngine.PostEvent("UI_Pause", gameObject);
    }

    public void ResumeSound()
    {
        AkSoundEngine.SetState("player_state", "InGame");
        AkSoundEngine.PostEvent("UI_Resume", gameObject);
    }

    override protected void onRaised(BoolEventArgs args)
    {
        if (args.Boolean)
        {
            PauseSound();    
        }
        else
        {
            ResumeSound();
        }
    }
}
