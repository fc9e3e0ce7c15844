/*
 * Tracking command for boost actions; its nested TrackBoostData carries the action made, the boost
 * name, its price and the currency type.
 */
namespace Alsanor.Hex4
{
    public class TrackBoosts : TrackBase
    {
        [Inject]
        public TrackBoostData trackBoostData { get; set; }

        public override void Execute()
        {
        }

        public class TrackBoostData
        {
            public string action_made { get; set; }
            public string boost_name { get; set; }
            public int price { get; set; }
            public string currency_type { get; set; }
        }
    }
}
