/*
 * Rejects every cell, so taps with this boost never select, add input or raise the prop-use event.
 */
namespace Alsanor.Hex4
{
	public class HandleCompanionChargeBoost : HandleBoost
	{
		[Inject] public ICompanion companion { get; set; }
		[Inject] public EnterReceivingInputSignal enterReceivingInput { get; set; }

		protected override bool IsSelectable(int index)
		{
			return false;
		}
	}
}
