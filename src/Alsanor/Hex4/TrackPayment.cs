/*
 * Tracking command for payment steps, injected with TrackPaymentData and the Pitaya service; the
 * data carries step, st1, order_id, ec, em, a reason and a price held in priceJPY.
 */
namespace Alsanor.Hex4
{
    public class TrackPayment : TrackBase
    {
        /// <summary>
        /// The REASON constants are fixed reason strings for payment tracking.
        /// </summary>
        public const string REASON_MAP = "map";
        public const string REASON_LIVES = "lives";
        public const string REASON_COINS = "coins";
        public const string REASON_OUT_OF_MOVE = "out_of_moves";
        public const string REASON_OUT_OF_COIN = "out_of_coins";
        public const string REASON_LUCKY_BONUS = "lucky_bonus";
        public const string REASON_LEVEL_BOOST = "level_boosts";

        /// <summary>
        /// Static, so one value is shared by all instances and persists between commands; it starts
        /// empty.
        /// </summary>
        public static string currentReason = string.Empty;

        [Inject]
        public TrackPaymentData trackPaymentData { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }
        public override void Execute()
        {
        }

        public class TrackPaymentData
        {
            public string step { get; set; }
            public string st1 { get; set; }
            public string order_id { get; set; }
            public string ec { get; set; }
            public string em { get; set; }
            public string reason { get; set; }
            public float priceJPY { get; set; }
        }
    }
}
