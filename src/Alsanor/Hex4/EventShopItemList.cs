/*
 * Keeps the event shop items from a "content" array, keyed by item id, and answers lookups by item
 * id or by event id. Update discards the previous items before loading.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class EventShopItemList : IEventShopItemList
    {
        private Dictionary<int, IEventShopItem> shopDic = new Dictionary<int, IEventShopItem>();

        /// <summary>
        ///通过道具的ID获取信息
        /// </summary>
        /// <returns></returns>
        /// <param name="id">道具ID</param>
        public IEventShopItem GetItemByID(int id)
        {
            // Scans the values rather than indexing the dictionary; since every key equals its
            // item's id the match is the same, and null is returned when nothing matches.
            foreach (var info in shopDic.Values)
            {
                if (info.id == id)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据活动ID取得活动物品列表
        /// </summary>
        /// <param name="eventId"></param>
        /// <returns></returns>
        public List<IEventShopItem> GetItemsByEventID(int eventId)
        {
            // Always returns a new list, empty when the event has no items; its order follows
            // dictionary enumeration.
            List<IEventShopItem> list = new List<IEventShopItem>();
            foreach (var info in shopDic.Values)
            {
                if (info.eventID == eventId)
                {
                    list.Add(info);
                }
            }
            return list;
        }

        public void Update(JSONNode data)
        {
            shopDic.Clear();
            JSONArray nodes = data.GetCollection("content", null);
            foreach (var node in nodes)
            {
                var info = new EventShopItem();
                info.Update(node);
                // Items sharing an id overwrite each other, so only the last one in the array is
                // kept.
                shopDic[info.id] = info;
            }
        }
    }
}
