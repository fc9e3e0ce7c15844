/*
 * Looks up event shop items by id or lists the items of one event.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IEventShopItemList : IUpdateable
    {
        IEventShopItem GetItemByID (int id);

        List<IEventShopItem> GetItemsByEventID (int eventId);
    }
}
