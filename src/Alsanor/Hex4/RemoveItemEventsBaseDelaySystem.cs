/*
 * Strips the ItemEventsBaseDelay component from every item this system selects, clearing any base
 * event delay the item carried.
 */
namespace Alsanor.Hex4
{
	public class RemoveItemEventsBaseDelaySystem : Hex4System
	{
		public RemoveItemEventsBaseDelaySystem ()
		{
		}
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ItemEventsBaseDelay };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			item.RemoveComponent(CId.ItemEventsBaseDelay);
		}
	}
}
