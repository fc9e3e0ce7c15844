/*
 * Looks up items by id or name, maps an effect id to a prop id, and lists every item id.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IItemConfig : IUpdateable
	{
		IItem GetItemByID(int id);
		IItem GetItemByName(string itemName);
		int GetPropIDByEffectID(ItemConstants.ITEM_EFFECT_ID effectID);
		List<int> GetAllItemID();
	}
}
