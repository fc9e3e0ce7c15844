/*
 * Update parses the "content" array into ShopItemInfo rows and keeps them in table order.
 * GetShopList builds each shop's list on first request and caches it, and each Update clears the
 * cache, so lists are rebuilt from the new rows. Rows are found by id with a linear scan, and each
 * row checks on its own whether the player's balance covers its cost.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The shop table: gem, coin, heart and sale rows, each with its cost and reward.
    /// </summary>
    public class ShopConfig : IshopConfig, IUpdateable
    {
        public class ShopItemInfo : IshopItem
        {
            public int id { get; private set; }
            public string item_icon { get; private set; }
            public ShopType shop_type { get; private set; }
            public CostType cost_type { get; private set; }
            public RewardConfig.RewardType reward_type { get; private set; }
            public string infor { get; private set; }
            public string name { get; private set; }
            public int cost_before { get; private set; }
            public int cost { get; private set; }
            public int amount_orginal { get; private set; }
            public int camount { get; private set; }
            public int amount_extra { get; private set; }
            public int event_extra { get; private set; }
            public int limit_buy_times { get; private set; }
            public string app_store_product_id { get; private set; }
            public string google_play_product_id { get; private set; }

            public void Update(JSONNode data)
            {
                // Missing keys fall back to 0 or an empty string, so a row without shop_type gets
                // the ShopType with value 0.
                id = data.GetInt("id", 0);
                item_icon = data.GetString("item_icon", string.Empty);
                shop_type = (ShopType)data.GetInt("shop_type", 0);
                cost_type = (CostType)data.GetInt("cost_type", 0);
                reward_type = (RewardConfig.RewardType)data.GetInt("reward_type", 0);
                infor = data.GetString("infor", string.Empty);
                name = data.GetString("name", string.Empty);
                cost_before = data.GetInt("cost_before", 0);
                cost = data.GetInt("cost", 0);
                amount_orginal = data.GetInt("amount_orginal", 0);
                camount = data.GetInt("camount", 0);
                amount_extra = data.GetInt("amount_extra", 0);
                event_extra = data.GetInt("event_extra", 0);
                limit_buy_times = data.GetInt("limit_buy_times", 0);
                app_store_product_id = data.GetString("app_store_product_id", string.Empty);
                google_play_product_id = data.GetString("google_play_product_id", string.Empty);
            }

            /// <summary>
            /// Real-money rows always pass; gem and coin rows need the balance to cover cost.
            /// </summary>
            public bool IsEnoughCurrencyOrCoinBuy()
            {
                // Rows are made with new in Update, so the user comes from ModelInstance.Instance.
                IUser user = ModelInstance.Instance.user;
                switch (cost_type)
                {
                    case CostType.Gem:
                        // An equal balance is enough: cost 100 with 100 gems passes.
                        return user.currency >= cost;
                    case CostType.Coin:
                        return user.coin >= cost;
                    default:
                        return true;
                }
            }
        }

        private List<IshopItem> _items = new List<IshopItem>();
        private Dictionary<ShopType, List<IshopItem>> _shops = new Dictionary<ShopType, List<IshopItem>>();

        public ShopConfig()
        {
        }

        public IshopItem GetItemByID(int id)
        {
            // The first row with a matching id wins when ids repeat.
            foreach (IshopItem item in _items)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
            // Callers get null for an unknown id and must check it.
            Log.Error("ShopConfig GetItemByID error: not find shop item by id=" + id);
            return null;
        }

        /// <summary>
        /// The rows of one shop, in table order. Every call returns the same list, so an order a
        /// view gives it (the gem shop puts its first-purchase row on top) holds for the later
        /// lookups by row index.
        /// </summary>
        public List<IshopItem> GetShopList(ShopType shopType_)
        {
            List<IshopItem> list;
            if (!_shops.TryGetValue(shopType_, out list))
            {
                // FindAll keeps table order and returns a new list, which is then cached for this
                // shop type.
                list = _items.FindAll(item => item.shop_type == shopType_);
                _shops[shopType_] = list;
            }
            return list;
        }

        public void Update(JSONNode data)
        {
            // Clearing _shops makes the next GetShopList rebuild; lists handed out earlier still
            // hold the old rows.
            _items.Clear();
            _shops.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                ShopItemInfo item = new ShopItemInfo();
                item.Update(node);
                // Rows are appended in the order they appear in the array.
                _items.Add(item);
            }
        }
    }
}
