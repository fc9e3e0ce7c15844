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

        /// <summary>
        /// True when the status is any of the numeric codes, e.g. In(500, 503).
        /// </summary>
        public static bool In(this HttpStatusCode statusCode, params int[] codes)
        {
            return System.Array.IndexOf(codes, (int)statusCode) >= 0;
        }
    }
}
