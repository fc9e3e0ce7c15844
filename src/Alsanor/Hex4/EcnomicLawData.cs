namespace Alsanor.Hex4
{
    /// <summary>
    /// Record of one change to the paid (buy) and free parts of currency and coin, with the
    /// balances after it, as reported to the server for the currency law. Spending takes the free
    /// part first, so a spend shows negative changes on the free side before the buy side.
    /// </summary>
    public class EcnomicLawData
    {
        public string eventId;
        public string itemName;
        public long itemAmount;
        /// <summary>
        /// Real-money price of a purchase; 0 for in-game changes.
        /// </summary>
        public int price;
        public bool recharge;

        public int currencyBuyChange;
        public int currencyFreeChange;
        public int coinBuyChange;
        public int coinFreeChange;

        public int currencyBuy;
        public int currencyFree;
        public int coinBuy;
        public int coinFree;

        /// <summary>
        /// Unix time in seconds.
        /// </summary>
        public long time;
    }
}
