using System;

namespace Alsanor.Foundation.Json.Mutable
{
    public static class MutableJSONNode
    {
        /// <summary>
        /// Stores value under key, converted the way JSON.Serialize converts it (a list becomes an
        /// array, a dictionary an object). An existing key is overwritten.
        /// </summary>
        public static void Add(JSONNode node, string key, object value)
        {
            var obj = node as JSONObject;
            if (obj == null)
            {
                throw new ArgumentException("MutableJSONNode.Add needs an object node", "node");
            }
            obj.Add(key, JSONMapper.ToNode(value));
        }
    }
}
