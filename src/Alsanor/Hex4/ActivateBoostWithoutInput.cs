/*
 * Starts a boost that needs no cell input, using only the base ActivateBoost steps.
 */
namespace Alsanor.Hex4
{
	public class ActivateBoostWithoutInput : ActivateBoost
	{
		public ActivateBoostWithoutInput() { }
	}
}
