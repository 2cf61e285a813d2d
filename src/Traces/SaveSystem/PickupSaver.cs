using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	/// <summary>
	/// Saves each pickup's active flag in list order.
	/// </summary>
	public class PickupSaver : SavedDataHandler
	{
		public PickupHolder pickupHolder;
	
		private List<GameObject> pickUps;
		[SerializeField, HideInInspector] List<bool> active;
		[SerializeField, HideInInspector] string pickupHolderID;

		protected override void OnAfterDeserialize()
		{
			GameObject saved = GameObject.Find(pickupHolderID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			pickupHolder = saved.GetComponent<PickupHolder>();
			pickUps = pickupHolder.pickups;
			// Restoring indexes active by position, so the pickup list must keep its order between
			// save and load; pickups past the saved flags keep their scene state.
			for(int i = 0; i < pickUps.Count && i < active.Count; i++)
			{
				pickUps[i].SetActive(active[i]);
			}
		}

		protected override void OnBeforeSerialize()
		{
			pickupHolderID	= pickupHolder.gameObject.name;
			pickUps = pickupHolder.pickups;
			active.Clear();
			foreach(GameObject g in pickUps)
			{
				active.Add(g.activeSelf);

			}

		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "Pickups", this }
			};
		}
	}
}
