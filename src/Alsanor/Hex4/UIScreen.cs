using Alsanor.Foundation.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A screen of the managed UI flow: its prefab, the UI root it goes under, and when it is
    /// created.
    /// </summary>
    public class UIScreen : IUpdateable
    {
        public string prefabId { get; private set; }
        public UIScreenTypeId type { get; private set; }
        public bool lazyInstantiate { get; private set; }
        public bool recreate { get; private set; }

        public void Update(JSONNode data)
        {
            prefabId = data.GetString("prefabId", string.Empty);
            type = EnumUtils.ParseEnum<UIScreenTypeId>(data.GetString("type", UIScreenTypeId.UGUI.ToString()));
            lazyInstantiate = data.GetBoolean("lazyInstantiate", false);
            recreate = data.GetBoolean("recreate", false);
        }
    }
}
