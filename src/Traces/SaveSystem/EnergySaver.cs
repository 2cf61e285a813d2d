using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	/// <summary>
	/// Saves the energy value shown by the named energy display object.
	/// </summary>
	public class EnergySaver : SavedDataHandler
	{
		public GameObject energyObject;
		[SerializeField, HideInInspector] int energy;
		[SerializeField, HideInInspector] string energyObjectID;

		protected override void OnAfterDeserialize()
		{
			// GameObject.Find returns the first match only, so the name must be unique.
			GameObject saved = GameObject.Find(energyObjectID);
			// A save without this key, or naming an object no longer in the scene, leaves it as it is.
			if (saved == null) return;
			energyObject = saved;
			energyObject.GetComponent<EnergyRequiredDisplay>().SetEnergy(energy);
		}

		protected override void OnBeforeSerialize()
		{
			energyObjectID = energyObject.name;
			energy = energyObject.GetComponent<EnergyRequiredDisplay>().GetEnergy();
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "Energy", this }
			};
		}
	}
}
