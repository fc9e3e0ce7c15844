/*
 * Lists the four shop kinds that an IshopItem's shop_type can take.
 */
namespace Alsanor.Hex4
{
    public enum ShopType
    {
        Gem,
        Coin,
        Heart,
        SaleDiscount
    }
}
