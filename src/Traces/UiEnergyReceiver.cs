/*
 * Forwards each pickup event's amount to EnergyRequiredDisplay.AddEnergy, which updates the
 * collected energy and its rings.
 */
using Traces;
using UnityEngine;

namespace Traces
{
    public class UiEnergyReceiver : EventListener<PickedupArgs>
    {
        [SerializeField] EnergyRequiredDisplay energyRequiredDisplay;
        
        protected override void onRaised(PickedupArgs args)
        {
            energyRequiredDisplay.AddEnergy(args.Amount);
        }
    }
}
