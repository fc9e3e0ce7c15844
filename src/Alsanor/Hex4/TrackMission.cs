/*
 * Tracking command for missions; TrackMissionData carries mission_id, mission_type, days, lvl and
 * the action made.
 */
namespace Alsanor.Hex4
{
    public class TrackMission : TrackBase
    {
        [Inject]
        public TrackMissionData trackMissionData { get; set; }
        public override void Execute()
        {
        }

        public class TrackMissionData
        {
            public int mission_id;
            public int days;
            public string action_made;
            public int lvl;
            public int mission_type;
        }
    }
}
