/*
 * Prepares the round for player input. The first call after Preparing switches the round to
 * Running, and later calls advance the tutorial. From level index 6, an uninitialized companion
 * starts charging. A hint is then prepared, and dropping, treasure spawning and climbing are
 * enabled.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class InitInput : Command
	{
		public InitInput()
		{
		}

		[Inject]
		public IRound round {get;set;}

		[Inject]
		public ICompanion companion {get;set;}

		[Inject]
		public AdvanceTutorialSignal advanceTutorial {get;set;}

		[Inject]
		public PrepareHintSignal prepareHint {get;set;}

		[Inject]
		public IDropping dropping {get;set;}

		[Inject]
		public IClimber climber {get;set;}

		[Inject]
		public IBoss boss { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

		[Inject]
		public ILevelList levelList {get;set;}

		public override void Execute()
		{
			if (round.gameMode == GameMode.Preparing)
			{
				round.gameMode = GameMode.Running;
			}
			else 
			{
				advanceTutorial.Dispatch ();
			}

			// Example: at level index 5 the companion stays Uninitialized; at index 6 it moves to
			// Charging.
			if(companion.state == CompanionState.Uninitialized && 
				levelList.currentLevelIndex >= 6)
			{
				companion.state = CompanionState.Charging;
			}
			prepareHint.Dispatch ();
			dropping.shouldSpawn = true;
			dropping.shouldSpawnTreasure = true;
			climber.shouldClimb = true;
		}
	}
}
