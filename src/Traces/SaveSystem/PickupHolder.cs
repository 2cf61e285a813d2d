/*
 * Holds the pickup objects whose active flags PickupSaver stores by list position.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{
	public class PickupHolder : MonoBehaviour
    {
		public List<GameObject> pickups;

	}
}
