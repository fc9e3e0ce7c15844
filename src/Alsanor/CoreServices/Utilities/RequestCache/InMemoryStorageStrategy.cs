/*
 * Keeps cached request bodies and their ETags in a process-local dictionary keyed by path, behind
 * the IStorageStrategy operations. RequestData and Stats are plain records declared alongside it
 * and are not used by the strategy itself. Store inserts or overwrites, the getters return null
 * for unknown paths, and Clear swaps in a fresh dictionary.
 */
using System.Collections.Generic;

namespace Alsanor.CoreServices.Utilities.RequestCache
{
    [Alsanor.Foundation.Sqlite.Table("Requests")]
    internal class RequestData
    {
        public string Resource { get; set; }

        public string Etag { get; set; }

        [Alsanor.Foundation.Sqlite.PrimaryKey]
        public string Path { get; set; }

        public long LastUsed { get; set; }
    }

    internal class Stats
    {
        public long TotalSize { get; set; }
    }

    public class InMemoryStorageStrategy : IStorageStrategy
    {

        /// <summary>
        /// Each value pairs the ETag as Key with the stored data as Value, so Store("p", "body",
        /// "e1") yields ["p"] = ("e1", "body").
        /// </summary>
        private Dictionary<string, KeyValuePair<string, string>> _storage;

        public InMemoryStorageStrategy()
        {
            _storage = new Dictionary<string, KeyValuePair<string, string>>();
        }

        public void Store(string path, string data, string etag)
        {
            _storage[path] = new KeyValuePair<string, string>(etag, data);
        }

        public bool HasValue(string path)
        {
            return _storage.ContainsKey(path);
        }

        public void RemoveValue(string path)
        {
            _storage.Remove(path);
        }
        public string GetValue(string path)
        {
            return HasValue(path) ? _storage[path].Value : null;
        }
        public void SetEtagForPath(string path, string eTag)
        {
            if(HasValue(path))
            {
                // Only the ETag is replaced; an unknown path is ignored rather than creating an
                // entry with no data.
                _storage[path] = new KeyValuePair<string, string>(eTag, _storage[path].Value);
            }
        }

        public string GetEtagForPath(string path)
        {
            return HasValue(path) ? _storage[path].Key : null;
        }


        public void Clear()
        {
            _storage = new Dictionary<string, KeyValuePair<string, string>>();
        }
    }
}
