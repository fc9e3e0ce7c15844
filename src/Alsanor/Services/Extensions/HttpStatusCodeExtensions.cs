using System.Net;

namespace Alsanor.Services.Extensions
{
    public static class HttpStatusCodeExtensions
    {
        /// <summary>
        /// True when the status is the numeric code, e.g. Is(304) for NotModified.
        /// </summary>
        public static bool Is(this HttpStatusCode statusCode, int code)
        {
            return (int)statusCode == code;
        }
    }
}
