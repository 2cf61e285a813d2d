using UnityEngine;

namespace Traces
{
	//perfect for showing the video end
	public class SceneCountdownTimer : MonoBehaviour
	{
		/// <summary>
		/// Counts down each frame and then asks the scene changer to load the next scene.
		/// </summary>
		[SerializeField] private float countdownTime;           // how long until we change scene
		[SerializeField] private string nextSceneName;          // name of next scene
		[SerializeField] private SceneChanger sceneChanger;     // script for changing scene

		// Update is called once per frame
		void Update()
		{
			countdownTime -= Time.deltaTime;
			// Stays at or below zero, so LoadScene is called every frame until the scene changes.
			if (countdownTime <= 0f)
			{
				sceneChanger.LoadScene(nextSceneName);
			}
		}
	}
}
