using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Traces.SaveSystem
{

	/// <summary>
	/// Saves sanctuary models' active flags and the tracker's picked-up ids, finding the holder by
	/// name.
	/// </summary>
	public class SantuarySaver : SavedDataHandler
	{
		public SanctuaryHolder sanctuaryHolder;

		private LevelProgressTracker sanctuaryTracker;
		private List<GameObject> sanctuaryStates;

		[SerializeField, HideInInspector] string sanctuaryHolderID;
		[SerializeField, HideInInspector] List<bool> active;
		[SerializeField, HideInInspector] List<int> IDfromTracker;// save points from levelprogresstracker

		protected override void OnAfterDeserialize()
		{
			GameObject saved = GameObject.Find(sanctuaryHolderID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			sanctuaryHolder = saved.GetComponent<SanctuaryHolder>();
			sanctuaryTracker = sanctuaryHolder.sanctuaryTracker;
			sanctuaryStates = sanctuaryHolder.sanctuaryStates;

			Debug.Log("Actives: " + active.Count + "\nSanct: " + sanctuaryStates.Count);

			// Flags apply by position, in the order at save time; states past the saved flags, as
			// after an older save, keep their scene state.
			for (int i = 0; i < sanctuaryStates.Count && i < active.Count; i++)
			{
				sanctuaryStates[i].SetActive(active[i]);
			}
			// The tracker is emptied first, as RuinSaver does, so replaying the saved ids does not
			// add to ids it already holds.
			sanctuaryTracker.Reset();
			foreach (int state in IDfromTracker)
			{
				sanctuaryTracker.PickUp(state);
			}
		}

		protected override void OnBeforeSerialize()
		{
			sanctuaryHolderID = sanctuaryHolder.gameObject.name;
			sanctuaryTracker = sanctuaryHolder.sanctuaryTracker;
			sanctuaryStates = sanctuaryHolder.sanctuaryStates;
			active.Clear();
			foreach (GameObject g in sanctuaryStates)
			{
				active.Add(g.activeSelf);
			}
			// A new list each save so only the current ids are written.
			IDfromTracker = new List<int>();
			foreach (int id in sanctuaryTracker.GetPickedUpList())
			{
				IDfromTracker.Add(id);//save which ones are picked up from tracker
			}
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "Sanctuary", this }
			};
		}
	}
}
