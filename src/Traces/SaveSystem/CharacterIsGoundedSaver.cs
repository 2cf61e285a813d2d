/*
 * Saves and restores a grounding component's position list, float list and grounded flag. Its
 * GameObject name is stored with them, so after loading the same object can be found by name and
 * the three values written back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	public class CharacterIsGoundedSaver : SavedDataHandler
    {
		public CharacterIsGrounded cig;

		[SerializeField, HideInInspector] List<Vector3> pos;
		[SerializeField, HideInInspector] List<float> floats;
		[SerializeField, HideInInspector] bool isGrounded;
		[SerializeField, HideInInspector] string cigID;

		protected override void OnAfterDeserialize()
		{
			GameObject saved = GameObject.Find(cigID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			cig = saved.GetComponent<CharacterIsGrounded>();
			cig.SetPosition(pos);
			cig.SetFloats(floats);
			cig.isGrounded = isGrounded;
		}

		protected override void OnBeforeSerialize()
		{
			// The name is the lookup key at load, and GameObject.Find returns only one match, so
			// the object needs a unique name in the scene.
			cigID = cig.gameObject.name;
			pos = cig.GetPositions();
			floats = cig.GetFloats();
			isGrounded = cig.isGrounded;
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "CharacterIsGrounded", this }
			};
		}
	}
}
