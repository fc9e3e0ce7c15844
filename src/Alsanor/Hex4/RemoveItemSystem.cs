/*
 * Items marked ToBeRemoved are handed to ResetItemSignal, whose listeners perform any reset or
 * removal.
 */
namespace Alsanor.Hex4
{
	// changes everything!
	public class RemoveItemSystem : Hex4System
	{
		public RemoveItemSystem ()
		{
		}
	
		[Inject]
		public ResetItemSignal resetItem {get; set;}

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ToBeRemoved };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			resetItem.Dispatch(item);
		}
	}
}
