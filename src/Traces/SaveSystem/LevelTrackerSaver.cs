/*
 * Saves and restores two LevelManager counters, rebuilt ruins and collectables, from the same
 * GameObject as this saver. No object name is stored, since both saving and restoring fetch the
 * LevelManager directly from this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	public class LevelTrackerSaver : SavedDataHandler
	{

		[SerializeField, HideInInspector] int ruinsCompleted;
		[SerializeField, HideInInspector] int collectables;


		protected override void OnAfterDeserialize()
		{
			gameObject.GetComponent<LevelManager>().SetRuinRebuilt(ruinsCompleted);
			gameObject.GetComponent<LevelManager>().SetCollectables(collectables);

		}

		protected override void OnBeforeSerialize()
		{
			ruinsCompleted = gameObject.GetComponent<LevelManager>().GetRuinRebuilt();
			collectables = gameObject.GetComponent<LevelManager>().GetCollectables();
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{"LevelTracker", this }
			};
		}

	}
}
