// Stand-in for Entitas ToolKit: ListSet, an insertion-ordered list without duplicates.
using System.Collections.Generic;

namespace ToolKit
{
    public class ListSet<T>
    {
        private readonly List<T> _list = new List<T>();
        private readonly HashSet<T> _set = new HashSet<T>();

        public List<T> list { get { return _list; } }

        public int Count { get { return _list.Count; } }

        public bool Add(T item)
        {
            if (!_set.Add(item))
            {
                return false;
            }
            _list.Add(item);
            return true;
        }

        public void Clear()
        {
            _list.Clear();
            _set.Clear();
        }
    }
}
