/*
 * Pushes an item's colour to its view. It points the item's board layer, if it has one, at the
 * colour's sprite and flags a layer update, then queues an UpdateColor event delayed by the item's
 * base delay. Finally it clears UpdateViewColor, so each request is handled once.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class UpdateViewColorSystem : Hex4System
	{
		[Inject]
		public IColors colors { get; set; }
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ItemColor, CId.UpdateViewColor };
		}	
		
		protected override void Process(Entity item)
		{			
			ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
				
			BoardItemLayer layer = item.GetComponent<BoardItemLayer>(CId.BoardItemLayer);
			if (layer != null)
			{
				layer.id = LayerId.Items;
				layer.spriteId = colors.GetSpriteId(itemColor.id);
				item.EnsureComponent(CId.UpdateLayer);
			}
			
			ItemEvents.Event e = new ItemEvents.Event() { id = ItemEventId.UpdateColor };
			e.options["color"] = itemColor.id;
            e.AddBaseDelay(item);
			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			events.events.Add(e);
			
			item.RemoveComponent(CId.UpdateViewColor);
		}
	}
}
