using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	/// <summary>
	/// Saves the state manager's bool list and current state, restoring the bools before the state.
	/// </summary>
	public class CharacterStateSaver : SavedDataHandler
    {
		public CharacterStateManager csm;

		[SerializeField, HideInInspector] List<bool> saveBoolState;
		[SerializeField, HideInInspector] CharacterState cs;
		[SerializeField, HideInInspector] string csmID;

		protected override void OnAfterDeserialize()
		{
			// Found by GameObject name, so after a rename old saves do not restore it.
			GameObject saved = GameObject.Find(csmID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			csm = saved.GetComponent<CharacterStateManager>();
			csm.setBoolState(saveBoolState);
			csm.setCharacterState(cs);
		}

		protected override void OnBeforeSerialize()
		{
			csmID = csm.gameObject.name;
			saveBoolState = csm.getBoolState();
			cs = csm.getCharacterState();
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "CharacterStateManager", this }
			};
		}
	}

}
