namespace Alsanor.CoreServices.Utilities.RequestCache
{
    /// <summary>
    /// Where RequestCache keeps one resource and its etag per request path.
    /// </summary>
    public interface IStorageStrategy
    {
        void Store(string path, string data, string etag);

        bool HasValue(string path);

        void RemoveValue(string path);

        string GetValue(string path);

        void SetEtagForPath(string path, string eTag);

        string GetEtagForPath(string path);

        void Clear();
    }
}
