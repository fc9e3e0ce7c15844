/*
 * Tracking command for a funnel step, injected with an integer id and a name.
 */
namespace Alsanor.Hex4
{
    public class TrackFunnel : TrackBase
    {
        [Inject]
        public int id { get; set; }

        [Inject]
        public string name { get; set; }

        public override void Execute()
        {
        }
    }
}
