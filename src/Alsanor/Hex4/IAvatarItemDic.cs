/*
 * Indexes avatar items by id, resolves a list of owned IDs to items, and pairs a character's items
 * with a bool each.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IAvatarItemDic : IUpdateable
	{
		IDictionary<int, IAvatarItem> avatarItems { get; }

		IAvatarItem GetAvatarItemByID(int itemID);

		List<IAvatarItem> GetAvatarGotItems(IList<int> gotItemsID);

		List<KeyValuePair<IAvatarItem, bool>> GetAvatarItemState(ICharacterInfo avatar, IList<int> gotItemsID);
	}
}
