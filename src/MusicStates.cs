/*
 * Sets the Wwise music state group to its walking state whenever WalkState is invoked.
 */
using UnityEngine;

public class MusicStates : MonoBehaviour
{
	public void WalkState()
	{
		AkSoundEngine.SetState("prototype_music_states", "Walking");
	}
}
