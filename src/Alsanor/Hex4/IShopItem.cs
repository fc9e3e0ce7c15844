/*
 * Describes a purchasable shop entry read from JSON: id, icon, display text, shop and cost kinds,
 * prices, amounts, buy limit and store product ids; Update refreshes it from a node and
 * IsEnoughCurrencyOrCoinBuy reports affordability.
 */
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
namespace Alsanor.Hex4 {
	public interface IshopItem {
		int id { get;}
		string item_icon { get;}
		ShopType shop_type { get;}
		CostType cost_type { get;}
		RewardConfig.RewardType reward_type { get;}
		string infor { get;}
		string name { get;}
		int cost_before { get;}
		int cost { get;}
		int amount_orginal { get;}
		int camount { get;}
		int amount_extra { get;}
		int event_extra { get;}
		int limit_buy_times { get;}
		string app_store_product_id { get;}
		string google_play_product_id { get;}
		void Update (JSONNode data);
		bool IsEnoughCurrencyOrCoinBuy();
	}
}
