/*
 * Read-only item definition: id, prop type, icon, description key, type, effect id, three
 * parameters, cost type and amount, original and current price, auto-use flag, name, detail, free
 * flag and discount rate.
 */
using Alsanor.Foundation.Json;
namespace Alsanor.Hex4
{
    public interface IItem : IUpdateable
    {
        int			id { get;}
		PropType	propType { get;}
        string	 	item_icon { get;}
		string	    item_des_key { get;}
		int 		item_type { get;}
		ItemConstants.ITEM_EFFECT_ID 	effect_id { get;}
		int 		param_1 { get;}
        string		param_2 { get;}
        string		param_3 { get;}
        CostType	costtype { get;}
        int			amount { get;}
		int 		originalPrice{ get;}
		int 		price { get;}
		bool 		canAutoUse { get;}

		string 		itemName { get;}
		string 		detail { get;}
		bool 		isFree { get;}
		float 		discountRate { get;}
    }
}
