/*
 * Shows this loading object and loads a scene in place of the current ones. The save-aware variant
 * reads the save file once the new scene is loaded and passes it on through saveEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Traces.SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Traces.UI
{
  public class LoadingScreen : MonoBehaviour
  {
    [SerializeField] private GameEvent saveEvent;
    public void LoadScene(string scene)
    {
      gameObject.SetActive(true);

      StartCoroutine(AsynchronousLoad(scene));

    }

    public void LoadSceneWithSave(string scene)
    {
      gameObject.SetActive(true);

      StartCoroutine(AsynchronousLoad(scene, loadSavedFile));
    }

    private void loadSavedFile(AsyncOperation o)
    {
      SaveData saveData = SaveSystemUtilities.Load();
      
      if(saveEvent != null)
      {
        saveEvent.Raise(new SaveSystemEventArgs(saveData, false));
      }
    }

    public IEnumerator AsynchronousLoad(string scene, Action<AsyncOperation> completedCallback = null)
    {
      // Loading begins one frame after the call.
      yield return null;

      AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
      ao.allowSceneActivation = false;
      
      if(completedCallback != null)
      {
        ao.completed += completedCallback;
      }

      // With activation held off, Unity stops progress at 0.9; the loop then allows activation and
      // keeps waiting until progress reaches 1.
      while(ao.progress != 1.0f)
      {
        if(ao.progress == 0.9f)
        {
          ao.allowSceneActivation = true;
        }
        yield return null;
      }
    }
  }
}
