/*
 * Saves and restores whether the shield mesh under an animation state controller is shown, and
 * which texture number its Shield component uses. The controller's GameObject name is stored, and
 * at load it is used to find the controller again. The mesh is then shown or hidden and its
 * texture set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	public class ShieldStatusSaver : SavedDataHandler
	{
		public AnimStateController shieldPlace;

		[SerializeField, HideInInspector] bool active;
		[SerializeField, HideInInspector] int shieldTexture;
		[SerializeField, HideInInspector] string shieldID;
		GameObject shield;

		protected override void OnAfterDeserialize()
		{
			GameObject saved = GameObject.Find(shieldID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			shieldPlace = saved.GetComponent<AnimStateController>();
			Debug.Log(shieldID);
			shield = shieldPlace.shieldMesh.gameObject;
			Debug.Log(shield);
			shield.SetActive(active);
			// In Shield, 1 selects the silver material and 2 the gold one, and any other number
			// changes no material.
			shield.GetComponent<Shield>().setTexture(shieldTexture);
		}

		protected override void OnBeforeSerialize()
		{
			shieldID = shieldPlace.gameObject.name;
			shield = shieldPlace.shieldMesh.gameObject;
			active = shield.activeSelf;
			shieldTexture = shield.GetComponent<Shield>().getTexture();
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "Shield", this }
			};
		}
	}
}
