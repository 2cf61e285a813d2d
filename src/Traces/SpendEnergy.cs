/*
 * Empty payload raised by EnergyRequiredDisplay.Buy after energy is spent.
 */
using System;
using UnityEngine;

namespace Traces
{
    public class SpendEnergy: EventArgs
    {
        public SpendEnergy()
        {
            
        }
    }
}
