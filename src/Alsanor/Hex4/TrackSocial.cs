/*
 * Tracking command for social actions; TrackSocialData holds a type string, and the class names
 * the short codes sl, sp and fi as constants.
 */
namespace Alsanor.Hex4
{
    public class TrackSocial : TrackBase
    {
        public const string SHARE_LINK = "sl";
        public const string SHARE_PICTURE = "sp";
        public const string FB_INVITE = "fi";

        [Inject]
        public TrackSocialData trackSlData { get; set; }

        public override void Execute()
        {

        }

        public class TrackSocialData
        {
            public string type;
        }
    }
}
