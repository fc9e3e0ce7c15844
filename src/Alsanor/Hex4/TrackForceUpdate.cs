/*
 * Tracking command for a forced update, injected with TrackForceUpdateData carrying channel_id,
 * version and mini_version strings.
 */
namespace Alsanor.Hex4
{
    public class TrackForceUpdate : TrackBase
    {
        [Inject]
        public TrackForceUpdateData trackForceUpdateData { get; set; }
        public override void Execute()
        {
        }

        public class TrackForceUpdateData
        {
            public string channel_id;
            public string version;
            public string mini_version;
        }
    }
}
