/*
 * Plain holder for a store product: its ID, localized title, ISO currency code, decimal price and
 * display price text.
 */
using UnityEngine;

namespace Prineza
{
    public class ProductData
    {
        public string productID;
        public string localizedTitle;
        public string isoCurrencyCode;
        public decimal localizedPrice;
        public string localizedPriceString; 
    }
}
