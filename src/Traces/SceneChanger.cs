using Traces;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Traces
{
	public class SceneChanger : MonoBehaviour
	{
		// Start is called before the first frame update
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// Skips loading when the scene is already loaded, and replaces all open scenes otherwise.
		/// </summary>
		public void LoadScene(string sceneName)
		{
			Debug.Log("loading a scene " + sceneName);
			if (!SceneManager.GetSceneByName(sceneName).isLoaded)
			{
				SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
			}
		}

		public void ExitGame()
		{
			Application.Quit();
		}
	}
}
