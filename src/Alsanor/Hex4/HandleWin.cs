/*
 * Handles a won round. It copies the objective color counts into the victory view, ends the turn,
 * enters Winning and starts the last hurrah. It then sets the level state to 1 and raises the
 * game-win event.
 */
using UnityEngine;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class HandleWin : HandleScreenFlow
	{
		[Inject]
		public TurnEndSignal turnEndSignal {get;set;}

		[Inject]
		public StartLastHurrahSignal startLastHurrah {get;set;}

		[Inject]
		public IObjectives objectives {get;set;}

		[Inject]
		public IUIState uiState { get; set; }

		public override void Execute()
		{
			foreach (ColorId colorId in objectives.colors.Keys)
			{
				uiState.victoryView.AddColorCount (colorId, objectives.colors [colorId]);
			}
			turnEndSignal.Dispatch ();
			SwitchToPhase(PhaseType.Winning);
			startLastHurrah.Dispatch();
			uiState.levelInfo.levelState = 1;
			this.InvokeEvent(new GamingEventArgs.GameWinArg());
		}
	}
}
