/*
 * Handles a lost round. It sets the level state to 0 (HandleWin uses 1) and copies the objective
 * color counts into the victory view before logging. A NoMovePossible loss ends the match as Lost,
 * clears the last force-quit level id, saves the user and opens the defeat view. Any other reason
 * opens the continue view instead. Both paths enter the Losing phase.
 */
using UnityEngine;
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class HandleLoss : HandleScreenFlow
	{
		[Inject]
		public LossReasonId lossReason { get; set;}

		[Inject]
		public ILevel level {get;set;}

		[Inject]
		public HandleMatchEndSignal handleMatchEnd {get;set;}

		[Inject]
		public ISettings settings {get;set;}

		[Inject]
		public IObjectives objectives {get;set;}

		[Inject]
		public IUIState uiState { get; set; }

		public override void Execute()
		{
			uiState.levelInfo.levelState = 0;

			foreach (ColorId colorId in objectives.colors.Keys)
			{
				uiState.victoryView.AddColorCount (colorId, objectives.colors [colorId]);
			}
			Log.Info("LOST ROUND " + lossReason + " [" + level.name + "]");

			string screenId = GetScreenId (lossReason);
			// Only this reason skips the continue offer and records the match end straight away.
			if (lossReason == LossReasonId.NoMovePossible)
			{
				handleMatchEnd.Dispatch (RoundStats.Result.Lost);
				ModelInstance.Instance.user.LastForceQuitLevelID = -1;
				ModelInstance.Instance.saveUser.Dispatch(false);
				calmefen.UIManager.OpenUI<DefeatView_UGUI>();
				this.SwitchToPhase(PhaseType.Losing);
			} else {
				calmefen.UIManager.OpenUI<ContinueView_UGUI>();
				this.SwitchToPhase(PhaseType.Losing);
			}
		}

		/// <summary>
		/// Maps OutOfMoves to "Lost" and ClimberReachedTop to "LostClimber"; every other reason
		/// falls back to "Quit".
		/// </summary>
		private string GetScreenId(LossReasonId lossReason)
		{
			switch(lossReason)
			{
			case LossReasonId.OutOfMoves            : return "Lost";
			case LossReasonId.ClimberReachedTop     : return "LostClimber";
			default                                 : return "Quit";
			}
		}
	}
}
