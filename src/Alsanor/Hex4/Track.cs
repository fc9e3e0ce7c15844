/*
 * Tracking command that adds a call id and the Pitaya service to what TrackBase injects.
 */
namespace Alsanor.Hex4
{
    public class Track : TrackBase
    {
        [Inject]
        public TrackingCallId trackingCallId { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        public override void Execute()
        {
        }
        /// <summary>
        /// Inserts zero counts for climber_continue and extra_moves when absent, which changes
        /// roundStats.itemsBought, then returns true if either count or extraBoostBought is above
        /// zero.
        /// </summary>
        bool IsBoughtBuff()
        {
            if (!roundStats.itemsBought.ContainsKey("climber_continue"))
            {
                roundStats.itemsBought["climber_continue"] = 0;
            }
            if (!roundStats.itemsBought.ContainsKey("extra_moves"))
            {
                roundStats.itemsBought["extra_moves"] = 0;
            }

            if (roundStats.itemsBought["climber_continue"] > 0 || roundStats.itemsBought["extra_moves"] > 0 || roundStats.extraBoostBought > 0)
            {
                return true;
            }
            return false;
        }
    }
}
