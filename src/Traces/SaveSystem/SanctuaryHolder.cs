/*
 * Groups the sanctuary state objects and progress tracker that SantuarySaver saves and restores.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Traces.SaveSystem
{
	public class SanctuaryHolder : MonoBehaviour
    {
		public List<GameObject> sanctuaryStates;
		public LevelProgressTracker sanctuaryTracker;
	}
}
