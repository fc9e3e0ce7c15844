/*
 * Rejects every cell, so with this boost the base Execute never selects a cell, adds input or
 * raises the prop-use event.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	class HandleGemSortBoost : HandleBoost
	{
		public HandleGemSortBoost()
		{
		}

		[Inject] public FindSolvableColorsSignal findSolvableColors { get; set; }
		[Inject] public MoveItemToSignal moveItemTo { get; set; }
		[Inject] public EnterRenderDissolvingSignal enterRenderDissolving { get; set; }
		[Inject] public ISettings settings { get; set; }
		[Inject] public IRound round { get; set; }

		protected override bool IsSelectable(int index)
		{
			return false;
		}
	}
}
