/*
 * Saves and restores how many boosts a boost display has unlocked. Before serializing, it records
 * the holder object's name and the current count. After deserializing, it finds that object by
 * name and pushes the count into its display. It then grows the holder's object pool once per
 * unlocked boost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	public class BoostDisplaySaver : SavedDataHandler
	{
		public BoostDisplayHolder displayHolder;
		private BoostDisplay boostDisplay;
		private ObjectPool objectPool;

		[SerializeField, HideInInspector] string holderID;
		[SerializeField, HideInInspector] int boostUnlocked;

		protected override void OnAfterDeserialize()
		{
			GameObject saved = GameObject.Find(holderID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			displayHolder = saved.GetComponent<BoostDisplayHolder>();
			boostDisplay = displayHolder.boostDisplay;
			objectPool = displayHolder.objectPool;
			boostDisplay.SetBoostsUnlocked(boostUnlocked);
			// Each unlocked boost adds one pool entry, so a count of 0 leaves the pool unchanged.
			for(int i = 0; i < boostUnlocked; i++)
			{
				objectPool.Expand();
			}
		}

		protected override void OnBeforeSerialize()
		{
			holderID = displayHolder.gameObject.name;
			boostDisplay = displayHolder.boostDisplay;
			objectPool = displayHolder.objectPool;
			boostUnlocked = boostDisplay.GetBoostsUnlocked();
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "Boostdisplay", this }
			};
		}
	}
}
