using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{

	/// <summary>
	/// Saves each trail's name and active flag as parallel lists.
	/// </summary>
	public class TrailSaver : SavedDataHandler
    {
		public List<GameObject> trails;

		[SerializeField, HideInInspector] List<bool> active;
		[SerializeField, HideInInspector] List<string> trailsID;

		protected override void OnAfterDeserialize()
		{
			// Trails are rebuilt from saved names, looked up among the listed trails (closed,
			// inactive ones too), so the list follows what was saved.
			List<GameObject> listed = new List<GameObject>(trails);
			trails.Clear();
			foreach (string id in trailsID)
			{
				trails.Add(listed.Find(t => t.name == id));
			}
			for(int i = 0; i < trails.Count; i++)
			{
				trails[i].SetActive(active[i]);
			}
		}

		protected override void OnBeforeSerialize()
		{
			trailsID.Clear();
			active.Clear();
			foreach(GameObject g in trails)
			{
				trailsID.Add(g.name);
				active.Add(g.activeSelf);
			}
		}

		protected override IDictionary<string, object> getProperties()
		{
			return new Dictionary<string, object>
			{
				{ "Trails", this }
			};
		}

	}
}
