/*
 * Maps character-state events onto the prototype_music_states group. Walking, Surfing and Gliding
 * select the Walking, Sliding and Gliding music states, while Falling, Wrecking, Dying and any
 * other state leave the current music state unchanged. Stance is public and sets the Stance state
 * on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Traces
{
	public class MusicStateEvent : EventListener<CharacterStateArgs>
    {

        public void Stance()
        {
            AkSoundEngine.SetState("prototype_music_states", "Stance");
            
        }

        override protected void onRaised(CharacterStateArgs args)
        {
            switch(args.State)
            {
                case CharacterState.Walking:
                    AkSoundEngine.SetState("prototype_music_states", "Walking");
                    break;

                // Surfing shares the Sliding music state.
                case CharacterState.Surfing:
                    AkSoundEngine.SetState("prototype_music_states", "Sliding");
                    break;

                case CharacterState.Falling:
                    break;

                case CharacterState.Gliding:
                    AkSoundEngine.SetState("prototype_music_states", "Gliding");
                    break;

                case CharacterState.Wrecking:
                    break;

                case CharacterState.Dying:
                    break;

                default:
                    break;
            }
        }
    }
}
