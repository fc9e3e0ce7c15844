// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB signs in one local player and answers from its own profile; nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Holds only GET and DELETE; the SDK's HttpMethod also has POST.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        DELETE
    }

    /// <summary>
    /// Keeps only the token text and the user id; the SDK's AccessToken also carries the expiration
    /// time, the granted permissions and the last refresh time.
    /// </summary>
    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        /// <summary>
        /// Null while nobody is logged in.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    /// <summary>
    /// Every callback arrives on a later frame, as the native SDK's would.
    /// </summary>
    public static class FB
    {
        const string CallbackObject = "UnityFacebookSDKPlugin";

        static int s_LastRequestId;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static string AppId
        {
            get { return LocalGraph.AppId; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            PluginCallbacks.Post(CallbackObject, () =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp: app activation recorded, nothing sent");
        }

        /// <summary>
        /// The local player always accepts; every asked permission is granted.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var granted = new List<object>(permissions ?? new string[0]);
            PluginCallbacks.Post(CallbackObject, () =>
            {
                AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), LocalGraph.UserId);
                var raw = new Dictionary<string, object>
                {
                    { "access_token", AccessToken.CurrentAccessToken.TokenString },
                    { "user_id", AccessToken.CurrentAccessToken.UserId },
                    { "granted_permissions", granted }
                };
                Answer(callback, FacebookResult.Success(raw));
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            PluginCallbacks.Post(CallbackObject, () => Answer(callback, LocalGraph.Answer(query, method)));
        }

        /// <summary>
        /// Reports the request as made; nobody receives it.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            // The filters, excludeIds and maxRecipients arguments are ignored here, while the
            // SDK's request dialog applies them.
            var recipients = new List<object>(to ?? new string[0]);
            // Request ids count up from 1 within a run; the SDK's ids come back from Facebook.
            string requestId = (++s_LastRequestId).ToString();
            Debug.Log("FB.AppRequest: '" + title + "' to " + recipients.Count + " recipient(s), data " + data + " - nothing sent");
            PluginCallbacks.Post(CallbackObject, () =>
            {
                var raw = new Dictionary<string, object> { { "request", requestId }, { "to", recipients } };
                Answer(callback, FacebookResult.Success(raw));
            });
        }

        /// <summary>
        /// Reports the share as completed without a post id; nothing is posted.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB.ShareLink: " + contentURL + " - nothing posted");
            PluginCallbacks.Post(CallbackObject, () => Answer(callback, FacebookResult.Success(new Dictionary<string, object> { { "didComplete", true } })));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Debug.Log("FB.Mobile.AppInvite: " + appLinkUrl + " - nothing sent");
                PluginCallbacks.Post(CallbackObject, () => Answer(callback, FacebookResult.Success(new Dictionary<string, object> { { "didComplete", true } })));
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback, FacebookResult result) where T : class, IResult
        {
            if (callback != null)
            {
                callback(result as T);
            }
        }
    }
}
