using System.Net;
using Alsanor.Services.Core.Network;

namespace Alsanor.CoreServices.Utilities.RequestCache
{
    /// <summary>
    /// Keeps the last resource SBS confirmed for each path with its etag, so a request can ask
    /// for changes only and a 304 answer can be served from here.
    /// </summary>
    public class RequestCache
    {
        private readonly IStorageStrategy _storage;

        public RequestCache(IStorageStrategy storage)
        {
            _storage = storage;
        }

        /// <summary>
        /// Keeps a successful response that carries an etag. For a GET the resource is the
        /// response body, for a SET the body that was written.
        /// </summary>
        public void Cache(SbsRequest request, SbsResponse response)
        {
            int status = (int)response.StatusCode;
            if (status < 200 || status > 299 || string.IsNullOrEmpty(response.ETag))
            {
                return;
            }
            string resource = request.Method == SbsRequestMethod.GET ? response.BodyString : request.Body;
            lock (_storage)
            {
                _storage.Store(request.Path, resource, response.ETag);
            }
        }

        /// <summary>
        /// Takes the etag the server holds for the path, for example from a refused write.
        /// </summary>
        public void SetEtag(SbsRequest request, SbsResponse response)
        {
            if (string.IsNullOrEmpty(response.ETag))
            {
                return;
            }
            lock (_storage)
            {
                _storage.SetEtagForPath(request.Path, response.ETag);
            }
        }

        public string GetEtagForPath(string path)
        {
            lock (_storage)
            {
                return _storage.GetEtagForPath(path);
            }
        }

        public string GetResource(string path)
        {
            lock (_storage)
            {
                return _storage.GetValue(path);
            }
        }
    }
}
