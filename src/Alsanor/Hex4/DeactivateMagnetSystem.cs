/*
 * When a magnet item takes damage, Damage is removed together with its blocking and swap-blocking
 * components, and a Deactivated event is queued, offset by the item's base delay.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class DeactivateMagnetSystem : Hex4System
	{
		public DeactivateMagnetSystem()
		{
		}
		
		protected override int[] GetTypeIds()
		{
			return new int[] {
				CId.Magnet,
				CId.Damage
			};
		}		

		protected override void Process(Entity item)
		{
			item.RemoveComponent(CId.Damage);
			
			item.RemoveComponent(CId.Blocking);
			item.RemoveComponent(CId.SwapBlocking);
			
			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event evt = new ItemEvents.Event { id = ItemEventId.Deactivated };
			evt.AddBaseDelay(item);
			events.events.Add(evt);
		}
		
	}
}
