/*
 * Holds the props table parsed from a JSON "content" array, one ItemInfo per entry keyed by its
 * id, and answers lookups by id, by item name and by effect. Update rebuilds the whole table, so
 * lookups made after it see only the latest data. An ItemInfo works out its price on every read by
 * asking the activity config held by ModelInstance whether the discount activity for its prop type
 * is open, so one item can report different prices as activities open and close. Lookups by name
 * and by effect scan all values and return the first match in the dictionary's enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The props table: pre-start items and in-level items, keyed by prop id.
    /// </summary>
    public class ItemConfig : IItemConfig, IUpdateable
    {
        /// <summary>
        /// One prop. price follows the open discount activity of its prop type.
        /// </summary>
        public class ItemInfo : IItem
        {
            public int id { get; private set; }
            public PropType propType { get; private set; }
            public string item_icon { get; private set; }
            public string item_des_key { get; private set; }
            public int item_type { get; private set; }
            public ItemConstants.ITEM_EFFECT_ID effect_id { get; private set; }
            public int param_1 { get; private set; }
            public string param_2 { get; private set; }
            public string param_3 { get; private set; }
            public CostType costtype { get; private set; }
            public int amount { get; private set; }
            /// <summary>
            /// The raw "price" field; price derives the effective price from it.
            /// </summary>
            public int originalPrice { get; private set; }
            public bool canAutoUse { get; private set; }
            public string itemName { get; private set; }
            public string detail { get; private set; }
            public bool isFree { get; private set; }
            /// <summary>
            /// Defaults to 1 when the key is missing, and IsDiscount treats any rate of 1 or more
            /// as no discount.
            /// </summary>
            public float discountRate { get; private set; }

            /// <summary>
            /// During the discount activity of its prop type the price is the original price
            /// times discountRate rounded up, or 0 for a free item; otherwise the original price.
            /// </summary>
            public int price
            {
                get
                {
                    if (!IsDiscount)
                    {
                        return originalPrice;
                    }
                    // isFree wins over the rate. With originalPrice 15 and a rate of 0.8 the
                    // result is 12; with a rate of 0.75 it is 11.25, which rounds up to 12.
                    return isFree ? 0 : Mathf.CeilToInt(originalPrice * discountRate);
                }
            }

            private bool IsDiscount
            {
                get
                {
                    IActivityConfig config = ModelInstance.Instance.activityConfigService;
                    // The null check comes before any activity query, so no discount applies until
                    // the activity service exists. A rate of 1 or more keeps the original price
                    // even while the activity is open.
                    if (config == null || discountRate >= 1f)
                    {
                        return false;
                    }
                    switch (propType)
                    {
                        case PropType.PreStart:
                            return config.IsOpenedActivity(ActivityType.DiscountStartItem);
                        case PropType.GameInner:
                            return config.IsOpenedActivity(ActivityType.DiscountLevelItem);
                        // Prop types other than these two are never discounted.
                        default:
                            return false;
                    }
                }
            }

            /// <summary>
            /// Overwrites every field; missing keys take the defaults shown. amount defaults to 1,
            /// and "item_des" is read into item_des_key.
            /// </summary>
            public void Update(JSONNode data)
            {
                id = data.GetInt("id", 0);
                // Numbers are cast to the enums unchecked, so a number with no named member still
                // gives an enum value.
                propType = (PropType)data.GetInt("prop_type", 0);
                item_icon = data.GetString("item_icon", string.Empty);
                item_des_key = data.GetString("item_des", string.Empty);
                item_type = data.GetInt("item_type", 0);
                effect_id = (ItemConstants.ITEM_EFFECT_ID)data.GetInt("effect_id", 0);
                param_1 = data.GetInt("param_1", 0);
                param_2 = data.GetString("param_2", string.Empty);
                param_3 = data.GetString("param_3", string.Empty);
                costtype = (CostType)data.GetInt("costtype", 0);
                amount = data.GetInt("amount", 1);
                originalPrice = data.GetInt("price", 0);
                canAutoUse = data.GetBoolean("can_auto_use", false);
                itemName = data.GetString("item_name", string.Empty);
                detail = data.GetString("detail", string.Empty);
                isFree = data.GetBoolean("is_free", false);
                discountRate = data.GetFloat("discount_rate", 1f);
            }
        }

        /// <summary>
        /// Keyed by ItemInfo.id and replaced wholesale by Update.
        /// </summary>
        private Dictionary<int, IItem> _items = new Dictionary<int, IItem>();

        public ItemConfig()
        {
        }

        /// <summary>
        /// Returns null with an error logged for an unknown id.
        /// </summary>
        public IItem GetItemByID(int id)
        {
            IItem item = null;
            // On a miss TryGetValue leaves item null, which is what is returned after the error
            // log.
            if (!_items.TryGetValue(id, out item))
            {
                Log.Error("ItemConfig GetItemByID error: not find item by id=" + id);
            }
            return item;
        }

        /// <summary>
        /// Looks up by item_name, the key shop_config uses for prop rewards; null when absent.
        /// </summary>
        public IItem GetItemByName(string itemName)
        {
            // Linear scan with exact, case-sensitive comparison; when several items share a name,
            // which one is returned depends on dictionary order.
            foreach (IItem item in _items.Values)
            {
                if (item.itemName == itemName)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The first prop with this effect, or 0 when none has it.
        /// </summary>
        public int GetPropIDByEffectID(ItemConstants.ITEM_EFFECT_ID effectID)
        {
            // When several props share an effect, the one returned depends on dictionary order.
            foreach (IItem item in _items.Values)
            {
                if (item.effect_id == effectID)
                {
                    return item.id;
                }
            }
            Log.Error("ItemConfig GetPropIDByEffectID error: not find item by effect id=" + effectID);
            return 0;
        }

        public List<int> GetAllItemID()
        {
            // A new list, so callers can change it without touching the table.
            return new List<int>(_items.Keys);
        }

        public void Update(JSONNode data)
        {
            // Clearing first means props absent from the new data disappear instead of lingering.
            _items.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                ItemInfo item = new ItemInfo();
                item.Update(node);
                // The indexer rather than Add, so a repeated id replaces the earlier row instead
                // of throwing.
                _items[item.id] = item;
            }
        }
    }
}
