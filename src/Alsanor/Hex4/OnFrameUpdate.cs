/*
 * Per-frame command: it advances the time ticker by the injected deltaTime, then dispatches the
 * life, boost and energy checks.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class OnFrameUpdate : Command
	{
		public OnFrameUpdate ()
		{
		}

		[Inject]
		public float deltaTime { get; set; }

		[Inject]
		public ITimeTicker timeTicker{ get; set; }

		[Inject]
		public CheckToAddLifeSignal checkToAddLife { get; set; }

		[Inject]
		public CheckToAddEnergySignal checkToAddEnergy{ get; set; }

		[Inject]
		public CheckToRefillBoostsSignal checkToRefillBoosts{ get; set; }

		[Inject]
		public ISettings settings{ get; set; }

        public override void Execute()
        {
            this.timeTicker.Update(this.deltaTime);
            // With the energy system on, boosts are refilled and no life is added. The energy
            // check is dispatched in both cases.
            if (this.settings.useEnergySystem)
            {
                this.checkToRefillBoosts.Dispatch();
            }
            else
            {
                this.checkToAddLife.Dispatch();
            }
            this.checkToAddEnergy.Dispatch();
        }
	}
}
