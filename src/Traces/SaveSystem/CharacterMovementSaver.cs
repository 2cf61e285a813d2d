/*
 * Saves and restores a movement component's floats, move direction, desired rotation and walking
 * flag. OnBeforeSerialize reads them through getters together with the GameObject name.
 * OnAfterDeserialize finds the object by that name and writes them back through the matching
 * setters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	public class CharacterMovementSaver : SavedDataHandler
    {
		public CharacterMovement cm;

		[SerializeField, HideInInspector] List<float> floats;
		[SerializeField, HideInInspector] Vector3 moveDirection;
		[SerializeField, HideInInspector] Quaternion desiredRotation;
		[SerializeField, HideInInspector] bool isWalking;
		[SerializeField, HideInInspector] string cmID;

		protected override void OnAfterDeserialize()
		{
			GameObject saved = GameObject.Find(cmID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			cm = saved.GetComponent<CharacterMovement>();
			cm.SetFloats(floats);
			cm.SetMoveDirection(moveDirection);
			cm.SetDesiredRotation(desiredRotation);
			cm.SetIsWalking(isWalking);
		}

		protected override void OnBeforeSerialize()
		{
			// The stored name is the only way the component is found again on load, so renaming
			// the GameObject stops older saves from restoring it.
			cmID = cm.gameObject.name;
			floats = cm.GetFloats();
			moveDirection = cm.GetMoveDirection();
			desiredRotation = cm.GetDesiredRotation();
			isWalking = cm.GetIsWalking();
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "CharacterMovement", this }
			};
		}
	}
}
