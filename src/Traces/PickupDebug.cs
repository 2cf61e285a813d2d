/*
 * Calls Reset on every LevelProgressTracker in the inspector list once at scene start, in list
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Traces
{
	public class PickupDebug : MonoBehaviour
	{
		[SerializeField] List<LevelProgressTracker> lptList = new List<LevelProgressTracker>();

		void Start()
		{
			foreach (LevelProgressTracker lpt in lptList)
			{
				lpt.Reset();
			}
		}
	}
}
