/*
 * Places a black hole on a cell that holds an obstacle. Before the item is rewritten, it is
 * credited to the objectives and any lock whose color matches its key is hit. Placement only needs
 * some entity at the index to have Hitpoints, and it replaces the base class's colored-item and
 * blocking checks.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillSuperForceBombCompanion : SkillPlaceSpecialCompanion
	{

		protected override bool CanPlaceSpecial (int index)
		{
			IList<Entity> items = board.GetItemsAt (index);
			bool isContainsObstacle = false;
			foreach(Entity entity in items)
			{
				isContainsObstacle |= entity.HasComponent(CId.Hitpoints);
			}
			
			return isContainsObstacle;
		}

		private void AddToObjective (Entity item)
		{
			ItemType type = item.GetComponent<ItemType> (CId.ItemType);
			Hitpoints hitpoints = item.GetComponent<Hitpoints> (CId.Hitpoints);
			if (type != null && hitpoints != null)
			{
				objectives.AddType (type.id, hitpoints.amount);
			}
			
			if (item.HasComponent (CId.ItemColor))
			{
				ItemColor itemColor = item.GetComponent<ItemColor> (CId.ItemColor);
				objectives.AddColor(itemColor.id, 1);
			}
		}

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActivateSuperBlackHole;
			// Both of these steps read the old item's type, hitpoints, color and key, so they must
			// run before InitBlackHole overwrites it.
			AddToObjective (item);
			CheckKeyLock (item);
			itemFactory.InitBlackHole (item, index);
			item.AddComponent<Activated> (CId.Activated);
		}
	}
}
