/*
 * Tracking command for puzzle events, injected with the Pitaya service and TrackPuzzleData
 * carrying an integer picId.
 */
namespace Alsanor.Hex4
{
    public class TrackPuzzle : TrackBase
    {
        [Inject]
        public TrackPuzzleData trackPuzzleData { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }

        public override void Execute()
        {

        }

        public class TrackPuzzleData
        {
            public int picId { get; set; }
        }
    }
}
