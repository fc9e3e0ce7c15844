/*
 * Updateable event shop entry: name and description keys and texts, event id, price, currency type
 * and icon, position, item icon, buy count, and reward type and id. It also has a sold-out flag, a
 * times count and a left-times display string.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface IEventShopItem : IUpdateable
    {
        string nameKey {get; set;}
        string descKkey { get; set; }

        string itemDescritpion {get;set;}

        int eventID {get; set;}

        int price { get; set; }

        int currencyType {get; set;}

        string currencyIcon {get; set;}

        int position { get; set; }

        string item_icon { get; set; }

        int buyTimes { get; set; }

        int rewardType { get; set; }

        int id { get; set; }

        int rewardID { get; set; }

        bool isSouldOut { get; set; }

		string name { get; set;}
		string desc { get; set; }
		int times { get; set;}
		string showLeftTimes { get; set;}
    }
}
