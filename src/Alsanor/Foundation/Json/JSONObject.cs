using System.Collections.Generic;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// Keys keep the order in which they were first added, so a node writes out the way it was
    /// read.
    /// </summary>
    public sealed class JSONObject : JSONNode
    {
        private readonly Dictionary<string, JSONNode> _members = new Dictionary<string, JSONNode>();
        private readonly List<string> _keys = new List<string>();

        public IEnumerable<string> Keys
        {
            get { return _keys; }
        }

        public int Count
        {
            get { return _keys.Count; }
        }

        /// <summary>
        /// An existing key keeps its place and gets the new value.
        /// </summary>
        public void Add(string key, JSONNode value)
        {
            if (!_members.ContainsKey(key))
            {
                _keys.Add(key);
            }
            _members[key] = value ?? JSONValue.Null;
        }

        public override bool HasKey(string key)
        {
            return _members.ContainsKey(key);
        }

        internal override JSONNode Lookup(string key)
        {
            JSONNode node;
            _members.TryGetValue(key, out node);
            return node;
        }
    }
}
