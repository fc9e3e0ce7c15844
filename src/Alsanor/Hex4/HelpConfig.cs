/*
 * Reads help entries from the "content" array of a JSON node, one HelpInfo per element, in array
 * order. Missing fields fall back to id 0 and empty strings.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Help entries in table order: a title key and a text key each.
    /// </summary>
    public class HelpConfig : IHelpConfig
    {
        public class HelpInfo
        {
            public int id;
            public string title = string.Empty;
            public string content = string.Empty;
        }

        private List<HelpInfo> _helpInfos = new List<HelpInfo>();

        public HelpConfig()
        {
        }

        /// <summary>
        /// Returns the live list, so a caller holding it sees the next Update change it.
        /// </summary>
        public List<HelpInfo> helpInfos
        {
            get { return _helpInfos; }
        }

        public void Update(JSONNode data)
        {
            // Each Update replaces the list, so reloading the same data never duplicates entries.
            _helpInfos.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                HelpInfo info = new HelpInfo();
                info.id = node.GetInt("id", 0);
                info.title = node.GetString("title", string.Empty);
                info.content = node.GetString("content", string.Empty);
                _helpInfos.Add(info);
            }
        }
    }
}
