/*
 * Stores the current phase as the paused phase and enters Pausing. While already pausing it does
 * nothing, so the stored phase is never overwritten with Pausing.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class PauseGame : Command
	{
		public PauseGame()
		{
		}

		[Inject]
		public IGamePhases phases {get;set;}

		[Inject]
		public IRound round {get;set;}

		public override void Execute()
		{
			if(phases.currentType != PhaseType.Pausing)
			{
				round.pausedPhase = phases.currentType;
				phases.Enter(PhaseType.Pausing);
			}
		}
	}
}
