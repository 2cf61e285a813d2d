/*
 * Saves and restores whether surfing is unlocked and whether the character is currently surfing on
 * a surf-slide swapper. At load, the swapper is found again by its saved GameObject name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	public class SurfingUnlockedSaver : SavedDataHandler
	{
		public SurfSlideSwapper sss;

		[SerializeField, HideInInspector] bool surfing;
		[SerializeField, HideInInspector] bool isSurfing;
		[SerializeField, HideInInspector] string sssID;

		protected override void OnBeforeSerialize()
		{
			sssID = sss.gameObject.name;
			surfing = sss.GetIsSurfingUnlocked();
			isSurfing = sss.GetIsSurfing();
		}

		protected override void OnAfterDeserialize()
		{
			GameObject saved = GameObject.Find(sssID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			sss = saved.GetComponent<SurfSlideSwapper>();
			sss.ToggleUnlockSurfing(surfing);
			sss.SetIsSurfing(isSurfing);
			// Surf is called only when the save was taken while surfing, after unlocking has
			// already been applied. Otherwise only the two flags are set.
			if (isSurfing)
			{
				sss.Surf();
			}

		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "Surfing unlocked", this }
			};
		}
	}
}
