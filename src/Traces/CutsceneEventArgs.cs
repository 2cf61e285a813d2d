/*
 * Carries a cutscene index and the Transform at which it is placed, both fixed at construction.
 */
using System;
using UnityEngine;

namespace Traces
{
	public class CutsceneEventArgs : EventArgs
	{

		public CutsceneEventArgs(int index, Transform placement)
		{
			this.index = index;
			this.placement = placement;
		}

		public int index { get; private set; }
		public Transform placement { get; private set; }
	}
}
