/*
 * Pairs an event tag with its payload for sending, without the SDK version.
 */
namespace EvleRix.Data
{
    public class TagData
    {
        public TagData(string tag, object log)
        {
            this.tag = tag;
            this.log = log;
        }
        public TagData()
        {

        }

        public string tag;
        public object log;
    }
}
