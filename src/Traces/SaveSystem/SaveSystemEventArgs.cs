/*
 * Carries the shared SaveData and a flag: Saving true means write into it, false means read from
 * it.
 */
using System;

namespace Traces.SaveSystem
{
  public class SaveSystemEventArgs : EventArgs
  {
    public SaveSystemEventArgs(SaveData savedData, bool saving)
    {
      SavedData = savedData;
      Saving = saving;
    }

    public SaveData SavedData { get; private set; }
    public bool Saving { get; private set; }
  }
}
