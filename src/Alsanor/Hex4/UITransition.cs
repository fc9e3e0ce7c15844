using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A rule of the managed UI flow: on eventId, while the screen stack matches from ("*" as a
    /// wildcard), go to the state in to.
    /// </summary>
    public class UITransition : IUpdateable
    {
        public string from { get; private set; }
        public string to { get; private set; }
        public string eventId { get; private set; }

        public void Update(JSONNode data)
        {
            from = data.GetString("from", "*");
            to = data.GetString("to", string.Empty);
            eventId = data.GetString("event", string.Empty);
        }
    }
}
