using System;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// A parsed JSON value. The typed getters read a member of an object node and fall back to
    /// the given default when the key is missing, holds null or does not convert.
    /// </summary>
    public abstract class JSONNode
    {
        /// <summary>
        /// A missing key reads as a null value node, whose ToString() is empty.
        /// </summary>
        public JSONNode this[string key]
        {
            get
            {
                JSONNode node = Lookup(key);
                return node ?? JSONValue.Null;
            }
        }

        public virtual bool HasKey(string key)
        {
            return false;
        }

        internal virtual JSONNode Lookup(string key)
        {
            return null;
        }

        internal virtual bool IsNull
        {
            get { return false; }
        }

        public JSONNode GetNode(string key, JSONNode defaultValue = null)
        {
            JSONNode node = Lookup(key);
            return (node == null || node.IsNull) ? defaultValue : node;
        }

        public JSONArray GetCollection(string key, JSONArray defaultValue = null)
        {
            return Lookup(key) as JSONArray ?? defaultValue;
        }

        public T GetCollection<T>(string key, T defaultValue) where T : JSONArray
        {
            return Lookup(key) as T ?? defaultValue;
        }

        public JSONObject GetDictionary(string key, JSONObject defaultValue = null)
        {
            return Lookup(key) as JSONObject ?? defaultValue;
        }

        public string GetString(string key, string defaultValue = null)
        {
            JSONNode node = Lookup(key);
            return (node == null || node.IsNull) ? defaultValue : node.AsString();
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            long result;
            JSONValue value = Lookup(key) as JSONValue;
            return (value != null && value.TryGetLong(out result)) ? (int)result : defaultValue;
        }

        public long GetLong(string key, long defaultValue = 0)
        {
            long result;
            JSONValue value = Lookup(key) as JSONValue;
            return (value != null && value.TryGetLong(out result)) ? result : defaultValue;
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            double result;
            JSONValue value = Lookup(key) as JSONValue;
            return (value != null && value.TryGetDouble(out result)) ? (float)result : defaultValue;
        }

        public bool GetBoolean(string key, bool defaultValue = false)
        {
            bool result;
            JSONValue value = Lookup(key) as JSONValue;
            return (value != null && value.TryGetBool(out result)) ? result : defaultValue;
        }

        /// <summary>
        /// Strings come back unquoted, numbers as written; objects and arrays as compact JSON.
        /// </summary>
        public virtual string AsString()
        {
            return ToString();
        }

        public virtual int AsInt()
        {
            return 0;
        }

        public JSONArray AsCollection()
        {
            return this as JSONArray;
        }

        public static explicit operator string(JSONNode node)
        {
            return node == null ? null : node.AsString();
        }

        public override string ToString()
        {
            return JSON.Serialize(this);
        }
    }
}
