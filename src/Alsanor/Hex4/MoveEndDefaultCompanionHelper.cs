/*
 * Move-end handler whose Execute leaves the companion and the board unchanged.
 */
namespace Alsanor.Hex4
{
	class MoveEndDefaultCompanionHelper
	{
		public void Execute () 
		{
			// no changes
		}
	}
}
