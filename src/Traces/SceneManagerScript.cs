/*
 * At start, when the inspector flag is set, loads a named UI scene additively on top of the
 * current one, skipping it if already loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Traces
{
	public class SceneManagerScript : MonoBehaviour
	{

		[SerializeField]
		[Tooltip("set this to true, if the scene has UI, that should be loaded")]
		bool loadingUI;
		[SerializeField] string sceneNameForUI;
		// Start is called before the first frame update
		void Start()
		{
			if (loadingUI)
			{
				// An empty name is only logged, and LoadUI still runs with it.
				if (sceneNameForUI == string.Empty)
				{
					Debug.Log("unknown UI scene. Fill in the name in the scenemanager inspector");
				}
				LoadUI(sceneNameForUI);
			}
		}

		public void LoadUI(string UIsceneName)
		{
			if (!SceneManager.GetSceneByName(UIsceneName).isLoaded)
			{
				SceneManager.LoadScene(UIsceneName, LoadSceneMode.Additive);
			}
		}
	}
}
