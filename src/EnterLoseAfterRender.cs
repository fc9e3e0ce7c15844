/*
 * Dispatches an out-of-moves loss, then records the same reason on the defeat view state, in the
 * same order as the climber-loss path.
 */
using Entitas;
using Alsanor.Hex4;
using strange.extensions.command.impl;
using UnityEngine;

public class EnterLoseAfterRender : Command
{
	public EnterLoseAfterRender() {}

	[Inject]
	public HandleLossSignal handleLoss { get; set;}

	[Inject]
	public IUIState uiState{ get; set; }

	public override void Execute()
	{
		this.handleLoss.Dispatch(LossReasonId.OutOfMoves);
		this.uiState.defeatViewState.lossReason = LossReasonId.OutOfMoves;
	}
}
