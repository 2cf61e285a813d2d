/*
 * On a string event, loads the named scene additively, carries this object into it, unloads the
 * scene that was active, and makes the new scene active once unloading finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Traces
{
  public class LevelLoader : Traces.EventListener<StringEventArgs>
  {
    protected override void onRaised(StringEventArgs args)
    {
      StartCoroutine(loadCoroutine(args.Argument));
    }

    private IEnumerator loadCoroutine(string sceneName)
    {
      Debug.LogFormat("Loading level {0}", sceneName);
      AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
      while(!operation.isDone)
      {
        yield return null;
      }

      Scene targetScene = SceneManager.GetSceneByName(sceneName);
      Scene currentScene = SceneManager.GetActiveScene();

      // Moving this object first keeps the running coroutine alive; otherwise it would be
      // destroyed along with the scene being unloaded.
      SceneManager.MoveGameObjectToScene(gameObject, targetScene);
      operation = SceneManager.UnloadSceneAsync(currentScene);
      operation.completed += (AsyncOperation op) => { SceneManager.SetActiveScene(targetScene); };

      while(!operation.isDone)
      {
        yield return null;
      }
    }
  }
}
