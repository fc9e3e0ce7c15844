/*
 * Holds one activity's settings and refreshes them from a JSON node through Update, which maps the
 * node's keys onto the properties and resets the level range on every call.
 */
using System;

namespace Alsanor.Hex4
{
    using Foundation.Json;
    using Lambda;

    public class Activity : IActivity, IUpdateable
    {
        public string arg { get; set; }
        public ActivityType id { get; set; }
        public DateTime start_time { get; set; }

        public DateTime over_time { get; set; }

        public string minVer { get; set; }

        public bool usable { get; set; }
        public int startLevelID { get; set; }
        
        public int endLevelID { get; set; }

        /// <summary>
        /// Keys map as named except end_time to over_time, enabled to usable and extra to arg; a
        /// missing id gives 0 and a missing enabled gives false. The start and end times change
        /// only when their key is present, otherwise the previous values stay, and DateTime.Parse
        /// throws on a malformed string.
        /// </summary>
        public void Update(JSONNode data)
        {
            id = (ActivityType)data.GetInt("id", 0);

            //start time and over time
            string dataString = data.GetString("start_time", null);

            if (dataString != null)
            {
                start_time = DateTime.Parse(dataString);
            }

            dataString = data.GetString("end_time", null);

            if (dataString != null)
            {
                over_time = DateTime.Parse(dataString);
            }

            // min version
            minVer = data.GetString("version", null);

            // usable
            usable = data.GetBoolean("enabled", false);

            arg = data.GetString("extra", null);

            startLevelID = 0;
            endLevelID = 0;
        }
    }
}
