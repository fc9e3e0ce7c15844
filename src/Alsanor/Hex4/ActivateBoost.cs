/*
 * Base command that starts a boost. It clears any hint, deselects the current move's origin cell
 * and enters the ActivatingBoost phase. Subclasses call SetBoostSelection to add cells as boost
 * input and show them as selected.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public abstract class ActivateBoost : Command
	{
		protected ActivateBoost() { }

		[Inject]
		public IBoost boost { get; set; }
		[Inject]
		public IGamePhases phases { get; set; }
		[Inject]
		public SetSelectionSignal setSelection { get; set; }
		[Inject]
		public ResetHintHelper resetHint { get; set; }
		[Inject]
		public ICurrentMove move { get; set; }
		[Inject]
		public IUser user { get; set; }
		[Inject]
		public UpdateBoostsUISignal updateBoostUI { get; set; }

		public override void Execute()
		{
			resetHint.Execute();
			setSelection.Dispatch(move.origin, false);
			phases.Enter(PhaseType.ActivatingBoost);
		}

		/// <summary>
		/// Each call adds one cell to the boost's input and marks that cell as selected on the
		/// board.
		/// </summary>
		protected void SetBoostSelection(int index)
		{
			boost.AddInput(index);
			setSelection.Dispatch(index, true);
		}
	}
}
