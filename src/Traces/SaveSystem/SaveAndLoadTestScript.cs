/*
 * Offers save, load and delete actions: saving raises saveEvent with an empty SaveData before
 * writing it to disk; loading reads the file, then raises the event.
 */
using Traces;
using UnityEngine;

namespace Traces.SaveSystem
{
  public class SaveAndLoadTestScript : MonoBehaviour
  {
    [SerializeField] private GameEvent saveEvent;

    public void Save()
    {
      var saveData = new SaveData();
      saveEvent.Raise(new SaveSystemEventArgs(saveData, true));
      SaveSystemUtilities.Save(saveData);
    }

    public void Load()
    {
      var saveData = SaveSystemUtilities.Load();
      saveEvent.Raise(new SaveSystemEventArgs(saveData, false));
    }

    public void Delete()
    {
      SaveSystemUtilities.Delete();
    }
  }
}
