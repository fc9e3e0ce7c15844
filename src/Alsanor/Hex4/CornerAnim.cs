/*
 * Reads one transition-animation entry from JSON: the level it belongs to, whether that level ends
 * a page, and the animation name.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class CornerAnim : ICornerAnim
    {
        public int level { get; private set; }

        public bool pinMap { get; private set; }

        public string cornerAni { get; private set; }

        public void Update(JSONNode data)
        {
            level = data.GetInt("level_id", 0);
            // Any positive is_page_end counts as true; a missing key or zero gives false.
            pinMap = data.GetInt("is_page_end", 0) > 0 ? true : false;
            cornerAni = data.GetString("corner_name", null);
        }
    }
}
