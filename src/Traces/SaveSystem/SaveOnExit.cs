/*
 * On application quit, raises saveEvent to fill a fresh SaveData, then writes it to the save file.
 */
using Traces;
using UnityEngine;

namespace Traces.SaveSystem
{
  public class SaveOnExit : MonoBehaviour
  {
    [SerializeField] private GameEvent saveEvent;
    
    private void OnApplicationQuit()
    {
      var data = new SaveData();
      saveEvent.Raise(new SaveSystemEventArgs(data, true));
      SaveSystemUtilities.Save(data);
    }
  }
}
