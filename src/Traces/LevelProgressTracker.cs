/*
 * A ScriptableObject asset that records the IDs of picked-up objects in call order, duplicates
 * included.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Traces
{
  [CreateAssetMenu(fileName = "New Level Progress Tracker", menuName = "Traces/Level Progress Tracker")]
  public class LevelProgressTracker : CommentableScriptableObject
  {
    private List<int> pickedUpList = new List<int>();

    public void PickUp(int ID)
    {
      pickedUpList.Add(ID);
    }

    public List<int> GetPickedUpList()
    {
      // The live list is returned, so any change a caller makes alters this tracker.
      return pickedUpList;
    }

    public int GetAmountOfPickedObjects()
    {
      return pickedUpList.Count;
    }

    public void Reset()
    {
      pickedUpList.Clear();
    }
  }
}
