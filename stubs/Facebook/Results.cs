// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the results handed to FB callbacks.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>
        /// Null when the call succeeded.
        /// </summary>
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    internal sealed class FacebookResult : IGraphResult, ILoginResult, IShareResult, IAppRequestResult, IAppInviteResult
    {
        FacebookResult(string rawResult, string error)
        {
            RawResult = rawResult;
            Error = error;
            ResultDictionary = Json.Deserialize(rawResult) as IDictionary<string, object>;
        }

        internal static FacebookResult Success(IDictionary<string, object> body)
        {
            return new FacebookResult(Json.Serialize(body), null);
        }

        /// <summary>
        /// The raw text carries the error the way the Graph API words it.
        /// </summary>
        internal static FacebookResult Failure(string message, string type, int code)
        {
            var error = new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", code } };
            return new FacebookResult(Json.Serialize(new Dictionary<string, object> { { "error", error } }), message);
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled
        {
            get { return false; }
        }

        /// <summary>
        /// Nothing is ever posted, so there is no post id.
        /// </summary>
        public string PostId
        {
            get { return null; }
        }
    }
}
