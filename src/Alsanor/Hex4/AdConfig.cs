/*
 * Holds one ad placement's id, allowed times and cooldown interval, read from a JSON node by
 * Update.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4 {
    public class AdConfig : IAdConfig, IUpdateable {

        public AdConfig() {
        }

        public int adID {
            get;
            private set;
        }

        public int times {
            get;
            private set;
        }

        public int interval {
            get;
            private set;
        }

        public void Update(JSONNode data) {
            adID = data.GetInt("id");
            times = data.GetInt("times");
            // The JSON key is cd, with 3 passed as the fallback value.
            interval = data.GetInt("cd", 3);
        }
    } 
}
