/*
 * Accepts every non-negative cell index as selectable.
 */
namespace Alsanor.Hex4
{
	public class HandleHailstormBoost : HandleBoost
	{
		protected override bool IsSelectable(int index)
		{
			return true;
		}
	}
}
