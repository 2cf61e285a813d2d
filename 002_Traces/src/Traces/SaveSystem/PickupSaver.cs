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
			pickupHolder = GameObject.Find(pickupHolderID).GetComponent<PickupHolder>();
			pickUps = pickupHolder.pickups;
			// Restoring indexes active by position, so the pickup list must keep its order and
			// length between save and load.
			for(int i = 0; i < pickUps.Count; i++)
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
