/*
 * Stores the cache as one RequestData row per path through a single SQLiteConnection opened in the
 * constructor, with no in-memory copy, so every read and write goes straight to the database file.
 * A LastUsed time in Unix seconds is set whenever a resource is stored and again each time
 * GetValue returns one. RequestCache takes a lock on this instance around the calls it makes.
 */
using System;
using System.IO;
using Alsanor.Foundation.Sqlite;

namespace Alsanor.CoreServices.Utilities.RequestCache
{
    /// <summary>
    /// Keeps the cache in the "Requests" table of an SQLite file in the persistent data folder,
    /// so it outlives the app.
    /// </summary>
    public class SQLiteStorageStrategy : IStorageStrategy
    {
        private readonly SQLiteConnection _connection;

        public SQLiteStorageStrategy(string dbFile)
        {
            _connection = new SQLiteConnection(Path.Combine(global::Alsanor.ThreadSafe.Unity3D.Paths.PersistentDataPath, dbFile));
            // Runs before any lookup so that the later Find, InsertOrReplace and Delete calls all
            // work against the RequestData table.
            _connection.CreateTable<RequestData>();
        }

        public void Store(string path, string data, string etag)
        {
            _connection.InsertOrReplace(new RequestData { Path = path, Resource = data, Etag = etag, LastUsed = Now() });
        }

        public bool HasValue(string path)
        {
            return _connection.Find<RequestData>(path) != null;
        }

        public void RemoveValue(string path)
        {
            _connection.Delete<RequestData>(path);
        }

        public string GetValue(string path)
        {
            var row = _connection.Find<RequestData>(path);
            if (row == null)
            {
                return null;
            }
            // A read also writes: the row is saved back with a fresh LastUsed, so GetValue costs a
            // database write while HasValue and GetEtagForPath do not.
            row.LastUsed = Now();
            _connection.InsertOrReplace(row);
            return row.Resource;
        }

        public void SetEtagForPath(string path, string eTag)
        {
            // As in memory: an etag for an uncached path is dropped.
            var row = _connection.Find<RequestData>(path);
            if (row != null)
            {
                row.Etag = eTag;
                _connection.InsertOrReplace(row);
            }
        }

        public string GetEtagForPath(string path)
        {
            var row = _connection.Find<RequestData>(path);
            return row == null ? null : row.Etag;
        }

        public void Clear()
        {
            _connection.DeleteAll<RequestData>();
        }

        /// <summary>
        /// Whole seconds since the Unix epoch in UTC, so LastUsed does not depend on the device's
        /// time zone.
        /// </summary>
        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
