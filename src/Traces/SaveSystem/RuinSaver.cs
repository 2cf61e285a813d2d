using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Traces.SaveSystem
{

	/// <summary>
	/// Saves which ruin models are shown and which parts the tracker holds; the ruin number keeps
	/// each save key distinct.
	/// </summary>
	public class RuinSaver : SavedDataHandler
    {
		[SerializeField] int ruinID; //for labeling on save system

		[SerializeField] LevelProgressTracker ruinTracker;
		[SerializeField] List<GameObject> ruinStates; //the models for unpicked, picked up ruin parts
		[SerializeField, HideInInspector] List<bool> active;
		[SerializeField, HideInInspector] List<int> IDfromTracker;// save points from levelprogresstracker

		protected override void OnAfterDeserialize()
		{
			// The tracker is emptied first so replaying the saved pickups does not add to parts it
			// already holds.
			ruinTracker.Reset();//clear whatever level progress tracker has
			// States past the saved flags, as after an older save, keep their scene state.
			for (int i = 0; i < ruinStates.Count && i < active.Count; i++)
			{
				ruinStates[i].SetActive(active[i]);//activate the states according to the saved values
			}
			foreach (int state in IDfromTracker)
			{
				ruinTracker.PickUp(state);
			}
		}

		protected override void OnBeforeSerialize()
		{
			active.Clear();
			foreach (GameObject g in ruinStates)
			{
				active.Add(g.activeSelf);//save which states are shown
			}
			// A fresh list is built each save so ids from an earlier save never linger.
			IDfromTracker = new List<int>();
			foreach(int id in ruinTracker.GetPickedUpList())
			{
				IDfromTracker.Add(id);//save which ones are picked up from tracker
			}
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{  string.Format("RuinState:{0}RuinID", ruinID), this }
			};
		}
	}
}
