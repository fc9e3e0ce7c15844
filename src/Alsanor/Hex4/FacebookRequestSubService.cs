/*
 * Keeps the signed-in player's Facebook app requests in step with the Graph API and batches
 * outgoing requests. While logged in, Update polls the player's app requests every
 * PULL_REQUEST_INTERVALL seconds. Unseen requests whose type matches a known FBRequestType are
 * added to availableRequests, and onRequestsUpdate fires. Outgoing requests are collected per type
 * by EnqueueAppRequest and sent by Flush in calls of at most MAX_REQUESTS_PER_CALL recipients;
 * SendRequests does both steps and then saves the service's persistent data. DeleteRequest drops a
 * request locally at once and asks the Graph API to delete it, and logout clears all collected
 * state and stops polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class FacebookRequestSubService : FacebookSubService
    {
        /// <summary>
        /// Seconds between polls, compared with the currentTime that Update receives.
        /// </summary>
        private const float PULL_REQUEST_INTERVALL = 300.0f;
        private const int MAX_REQUESTS_PER_CALL = 50;

        /// <summary>
        /// One entry per SendAppRequest call, in send order, holding the type read from that call's
        /// data; cleared on logout.
        /// </summary>
        private readonly Queue<string> _sendRequestsType = new Queue<string>();
        /// <summary>
        /// Ids already accepted. Later pulls skip any id found here, even after DeleteRequest has
        /// removed the request from the available list. Pulled requests store null as the value, so
        /// only the keys matter on that path.
        /// </summary>
        private readonly Dictionary<string, FBRequest> _allRequests = new Dictionary<string, FBRequest>();
        private readonly IList<FBRequest> _availableRequests = new List<FBRequest>();
        /// <summary>
        /// Pending outgoing batches keyed by request type, emptied by Flush.
        /// </summary>
        private readonly IDictionary<string, FBRequestData> _requestCache = new Dictionary<string, FBRequestData>();

        private bool _active;
        /// <summary>
        /// Starts at 0, so the first Update after login with a positive time pulls at once. Logout
        /// does not reset it, so after a quick re-login the next pull waits for the old deadline.
        /// </summary>
        private float _nextPullRequests;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action onRequestsUpdate = ()=>{};

        public FacebookRequestSubService(FacebookService facebookService) : base(facebookService)
        {
            // Polling starts only after login; OnLogout turns it off again.
            _facebookService.onLogin += () => { _active = true; };
            _facebookService.onLogout += OnLogout;
        }

        public IList<FBRequest> availableRequests
        {
            // Returns the live list, not a copy, so it changes as requests are pulled or deleted.
            get { return _availableRequests; }
        }

        public int availableRequestCount
        {
            get { return availableRequests.Count; }
        }

        public override void Update(float currentTime)
        {
            if (_active && currentTime > _nextPullRequests)
            {
                PullRequests();
                _nextPullRequests = currentTime + PULL_REQUEST_INTERVALL;
            }
        }

        public void SendRequests(string requestType, List<string> ids, string title, string message, Dictionary<string, object> parameter = null)
        {
            Log.Info("MFS : SENDING " + ids.Count + " REQUESTS FOR REQUEST TYPE " + requestType);
            IDictionary<string, object> dict = new Dictionary<string, object>();
            dict["type"] = requestType;
            // Entries from parameter are copied after type is set, so a parameter named type
            // replaces requestType in the sent data.
            if(parameter != null)foreach(KeyValuePair<string, object> pair in parameter)
            {
                dict[pair.Key] = pair.Value;
            }
            EnqueueAppRequest(requestType, ids.ToArray(), title, message, dict);
            // Flush sends every batch in the cache, including batches queued earlier by
            // EnqueueAppRequest for other types.
            Flush();
            _facebookService.SavePersistentData();
        }

        public void EnqueueAppRequest(string type, string to, string title, string message, IDictionary<string, object> data = null)
        {
            EnqueueAppRequest(type, new[] {to}, title, message, data);
        }

        public void EnqueueAppRequest(string type, string[] to, string title, string message, IDictionary<string, object> data = null)
        {
            FBRequestData cache;
            // Title, message and data come only from the first call for a type. Later calls before
            // Flush just add recipients, and duplicate ids are kept.
            if (!_requestCache.TryGetValue(type, out cache))
            {
                _requestCache[type] = cache = new FBRequestData();
                cache.title = title;
                cache.message = message;
                cache.data = data;
            }
            cache.to.AddRange(to);
        }

        public void Flush()
        {
            foreach (KeyValuePair<string, FBRequestData> pair in _requestCache)
            {
                FBRequestData cache = pair.Value;
                string[] to = cache.to.ToArray();
                // Splits recipients into calls of at most 50. For example, 120 ids give segments
                // starting at 0, 50 and 100 with lengths 50, 50 and 20, while an empty list makes
                // no call.
                for (int i = 0; i < to.Length; i += MAX_REQUESTS_PER_CALL)
                {
                    int length = i + MAX_REQUESTS_PER_CALL < to.Length ? MAX_REQUESTS_PER_CALL : to.Length - i;
                    string[] toSegment = new string[length];
                    Array.Copy(to, i, toSegment, 0, length);
                    SendAppRequest(cache.title, cache.message, cache.data, toSegment);
                }
            }
            // Cleared only after every batch is sent, so the next enqueue for a type starts a
            // fresh batch with its own title and message.
            _requestCache.Clear();
        }

        private void SendAppRequest(string title, string message, IDictionary<string, object> data = null, string[] to = null)
        {
            string type = "unknown";
            if (data != null && data.ContainsKey("type"))
            {
                type = data["type"].ToString();
            }
            _sendRequestsType.Enqueue(type);
            // Data is serialized with the SDK's MiniJSON and sent as the request's data string.
            string dataString = (data != null) ? Facebook.MiniJSON.Json.Serialize(data) : string.Empty;
            // Filters, excluded ids and maximum recipients are left null.
            FB.AppRequest(message, to, null, null, null, dataString, title, OnAppRequestCompleted);
        }

        public FBRequest GetFacebookRequest(string id)
        {
            for (int i = 0; i < availableRequestCount; i++)
            {
                FBRequest request = _availableRequests[i];
                if (request.id == id)
                {
                    return request;
                }
            }
            return null;
        }

        public void DeleteRequest(string id)
        {
            // Only the first match is removed. onRequestsUpdate fires before the Graph API delete
            // is sent, and an unknown id changes nothing.
            for (int i = 0; i < availableRequestCount; i++)
            {
                FBRequest request = _availableRequests[i];
                if (request.id == id)
                {
                    _availableRequests.RemoveAt(i);
                    onRequestsUpdate();
                    FB.API("/" + id, HttpMethod.DELETE, OnRequestDeleted);
                    break;
                }
            }
        }

        void OnAppRequestCompleted(IAppRequestResult result)
        {
        }

        void TrackRequest(IResult result)
        {
            if (result != null && result.Error == null && result.RawResult != null)
            {
                JSONNode data = JSON.Deserialize(result.RawResult);
                if(data.HasKey("request") && data.HasKey("to") && _sendRequestsType.Count > 0)
                {
                    var usersTo = new List<string>();
                    IList<JSONNode> to = data.GetCollection("to");
                    for (int i = 0, c = to.Count; i < c; i++)
                    {
                        JSONNode jsonNode = to[i];
                        usersTo.Add(jsonNode.AsString());
                    }
                    string type = _sendRequestsType.Dequeue().ToLower();
                }
            }
        }

        void PullRequests()
        {
            Log.Info("FACEBOOK : PULLING REQUESTS");
            // Asks for id, data, creation time and the sender's first name and id; the reply goes
            // to OnPullRequestsComplete.
            FB.API("/me/apprequests?fields=id,data,created_time,from.first_name,from.id", HttpMethod.GET, OnPullRequestsComplete);
        }

        void OnPullRequestsComplete(IGraphResult result)
        {
            // On error the list stays as it was, and the next poll tries again.
            if (result.Error != null)
            {
                Log.Info("Could not fetch Facebook requests " + result.Error);
                return;
            }

            var vResult = result.ResultDictionary;
            var data = (IList)vResult["data"];

            var newRequestFound = false;
            for (int i = 0, c = data.Count; i < c; i++)
            {
                var ob = (IDictionary)data[i];
                string id = (string) ob["id"];
                // Requests of an unknown type are not recorded in _allRequests, so every poll
                // examines them again.
                if (!_allRequests.ContainsKey(id))
                {
                    var request = new FBRequest(id);
                    // The |= keeps the flag true once any request is accepted, so onRequestsUpdate
                    // fires once per poll however many requests arrive.
                    newRequestFound |= CompleteRequest(request, (Dictionary<string, object>) ob);
                }
            }

            if (newRequestFound)
                onRequestsUpdate();

            Log.Info("FACEBOOK : FETCHED REQUESTS " + data.Count + " / " + _allRequests.Count);
        }

        private bool CompleteRequest(FBRequest fbRequest, IDictionary<string, object> data)
        {
            var found = false;
            fbRequest.content = data;
            // The type check matches FBRequestType.all entries by substring, so a type that merely
            // contains a listed type also counts.
            if (IsKnownRequestType(fbRequest))
            {
                _allRequests[fbRequest.id] = null;
                _availableRequests.Add(fbRequest);
                found = true;
            }
            return found;
        }

        bool IsKnownRequestType(FBRequest request)
        {
            bool isKnow = false;
            foreach (string type in FBRequestType.all)
            {
                if(request.type.Contains(type))
                {
                    isKnow = true;
                    break;
                }
            }
            return isKnow;
        }

        void OnRequestDeleted(IGraphResult result)
        {
        }

        void OnDeepLinkReceived(IGraphResult result)
        {
            Dictionary<string, string> parameters = ParseDeepLinkURL(result.RawResult);
            if (parameters != null)
            {
                // Deeplink URL contains a request ID for this funny user
                string[] spearator = {"%2C"}; //","
                string[] requestIDs = parameters["request_ids"].Split(spearator, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in requestIDs)
                {
                    if (!_allRequests.ContainsKey(id))
                    {
                        var request = new FBRequest(id);
                        _allRequests[id] = request;
                        FB.API("/" + id, HttpMethod.GET, OnDeeplLinkRequestDataComplete);
                    }
                }
            }
        }

        private Dictionary<string, string> ParseDeepLinkURL(string url)
        {
            int startIndex = url.IndexOf("?");
            if (startIndex >= 0)
            {
                string paramString = url.Substring(startIndex + 1);
                string[] parameters = paramString.Split('&');
                var dict = new Dictionary<string, string>();
                foreach (string parameter in parameters)
                {
                    string[] keyValue = parameter.Split('=');
                    dict[keyValue[0]] = keyValue[1];
                }
                return dict;
            }
            return null;
        }

        void OnDeeplLinkRequestDataComplete(IGraphResult result)
        {
            IDictionary<string, object> vResult = result.ResultDictionary;
            string id = (string) vResult["id"];

            FBRequest request = _allRequests[id];
            CompleteRequest(request, vResult);

            onRequestsUpdate();
        }

        void OnLogout()
        {
            // Unsent batches are dropped, and previously seen requests can be accepted again after
            // the next login.
            _allRequests.Clear();
            _availableRequests.Clear();
            _requestCache.Clear();
            _sendRequestsType.Clear();
            _active = false;
        }

        /// <summary>
        /// One outgoing batch per type: a single title, message and data shared by a growing
        /// recipient list.
        /// </summary>
        private class FBRequestData
        {
            public FBRequestData()
            {
                to = new List<string>();
            }

            public string title { get; set; }

            public string message { get; set; }

            public List<string> to { get; private set; }

            public IDictionary<string, object> data { get; set; }
        }
    }
}
