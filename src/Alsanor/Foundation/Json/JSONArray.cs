/*
 * Array node backed by a List and exposed through IList, so callers can edit the array in place.
 * Add, Insert and the indexer setter turn a null item into JSONValue.Null. A JSON null in the
 * array is therefore stored as a node and writes out as null.
 */
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Foundation.Json
{
    public class JSONArray : JSONNode, IList<JSONNode>
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        public JSONNode this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value ?? JSONValue.Null; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(JSONNode item)
        {
            _items.Add(item ?? JSONValue.Null);
        }

        public void Insert(int index, JSONNode item)
        {
            _items.Insert(index, item ?? JSONValue.Null);
        }

        /// <summary>
        /// Matches by the nodes' own Equals, as List.Remove does; Contains and IndexOf match the
        /// same way.
        /// </summary>
        public bool Remove(JSONNode item)
        {
            return _items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(JSONNode item)
        {
            return _items.Contains(item);
        }

        public int IndexOf(JSONNode item)
        {
            return _items.IndexOf(item);
        }

        public void CopyTo(JSONNode[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Enumerates the live list, so adding or removing items during a foreach throws, as with
        /// any List.
        /// </summary>
        public IEnumerator<JSONNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
