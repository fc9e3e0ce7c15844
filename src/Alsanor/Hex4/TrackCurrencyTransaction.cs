/*
 * Tracking command for currency transactions; TransactionData carries the transaction type, the
 * amounts spent, bought and held before buying, and the item. It also receives the Pitaya service
 * and the level list.
 */
namespace Alsanor.Hex4
{
    public class TrackCurrencyTransaction : TrackBase
    {
        [Inject]
        public TransactionData transactionData { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        public override void Execute()
        {
        }

        public class TransactionData
        {
            public string type { get; set; }
            public int amountSpent { get; set; }
            public int amountBought { get; set; }
            public int amountBeforeBuying { get; set; }
            public string item { get; set; }
        }
    }
}
