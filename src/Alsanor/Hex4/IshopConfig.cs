/*
 * Shop configuration filled from JSON, where items are looked up by id or listed per ShopType.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IshopConfig : IUpdateable
	{
		IshopItem GetItemByID(int id);

		List<IshopItem> GetShopList(ShopType shopType_);
	}
}
