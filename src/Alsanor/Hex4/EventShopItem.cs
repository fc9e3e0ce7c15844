/*
 * Describes one event shop entry: its owning event, price and currency, display keys and icons,
 * order, reward and how often it may be bought. Update fills these from a JSON node, using empty
 * strings and zeros as defaults. isSouldOut, name, desc, times and showLeftTimes are not read from
 * JSON. They stay at their defaults until other code sets them.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class EventShopItem : IEventShopItem
    {
        public EventShopItem()
        {
        }

        public string nameKey
        {
            get;
            set;
        }

        public string descKkey
        {
            get;
            set;
        }

        public string itemDescritpion
        {
            get;
            set;
        }

        public int eventID
        {
            get;
            set;
        }

        public int price
        {
            get;
            set;
        }

        public int currencyType
        {
            get;
            set;
        }

        public string currencyIcon
        {
            get;
            set;
        }

        public int position
        {
            get;
            set;
        }

        public string item_icon
        {
            get;
            set;
        }

        public int buyTimes
        {
            get;
            set;
        }

        public int rewardType
        {
            get;
            set;
        }

        public int id
        {
            get;
            set;
        }

        public int rewardID
        {
            get;
            set;
        }

        public bool isSouldOut
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

        public string desc
        {
            get;
            set;
        }

        public int times
        {
            get;
            set;
        }

        public string showLeftTimes
        {
            get;
            set;
        }

        public void Update(JSONNode data)
        {
            nameKey = data.GetString("name", string.Empty);
            descKkey = data.GetString("desc_key", string.Empty);
            // A missing item_desc falls back to the text "item_desc_test" instead of an empty
            // string.
            itemDescritpion = data.GetString("item_desc", "item_desc_test");
            eventID = data.GetInt("event_id", 0);
            price = data.GetInt("price", 0);
            currencyType = data.GetInt("currency_type", 0);
            currencyIcon = data.GetString("currency_icon", string.Empty);
            // The JSON order_id becomes position.
            position = data.GetInt("order_id", 0);
            item_icon = data.GetString("item_icon", string.Empty);
            int temp = data.GetInt("repeat_buy", 0);
            // A missing, zero or negative repeat_buy becomes 1, e.g. 0 gives 1 and 3 gives 3, so
            // every item can be bought at least once.
            buyTimes = temp > 0 ? temp : 1;
            rewardType = data.GetInt("reward_type", 0);
            // id is the key EventShopItemList stores this entry under.
            id = data.GetInt("id", 0);
            rewardID = data.GetInt("reward_id", 0);
        }
    }
}
