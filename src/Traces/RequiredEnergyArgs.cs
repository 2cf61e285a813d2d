/*
 * Carries a required energy amount, which listeners may still change.
 */
using System;

namespace Traces
{
	public class RequiredEnergyArgs : EventArgs
	{

		public RequiredEnergyArgs(int requiredEnergy)
		{
			this.requiredEnergy = requiredEnergy;
		}

		public int requiredEnergy { get; set; }
	}

}
