/*
 * Clears the boost selection: it hides the boost bubble, dispatches a deselect for each index the
 * boost's enumerator yields and then resets the boost, so the highlights are cleared before the
 * boost state.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class ResetBoostSelection : Command
	{
		[Inject] public IBoost boost { get; set; }
		[Inject] public ShowBoostBubbleSignal showBoostBubble { get; set; }
		[Inject] public SetSelectionSignal setSelection { get; set; }

		public override void Execute()
		{
			showBoostBubble.Dispatch(false, BoostType.None, null);
			var indices = boost.selectedIndices;
			while (indices.MoveNext())
			{
				int index = indices.Current;
				setSelection.Dispatch(index, false);
			}
			boost.Reset();
		}
	}
}
