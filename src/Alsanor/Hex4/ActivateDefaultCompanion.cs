/*
 * Records the companion activation and enters item handling without touching the board.
 */
namespace Alsanor.Hex4 {
	public class ActivateDefaultCompanion : ActivateCompanion 
	{
		public override void Execute()
		{
			ActivatedCompanion();
			EnterHandleItemsPhase();
		}
	}
}
