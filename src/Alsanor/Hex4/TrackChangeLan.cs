/*
 * Tracking command for a language change, injected with a TrackChangLangData holding frm and to
 * values.
 */
namespace Alsanor.Hex4
{
    public class TrackChangeLan : TrackBase
    {
        [Inject]
        public TrackChangLangData trackData { get; set; }

        public override void Execute()
        {

        }

        public class TrackChangLangData
        {
            public string frm;
            public string to;
        }
    }
}
