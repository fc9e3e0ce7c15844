// Stand-in for Twitter Kit for Unity (TwitterKit.Unity): one local session; a composed tweet is reported as posted, nothing is sent.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
    public class TwitterSession
    {
        internal TwitterSession()
        {
        }
    }

    public class ApiError
    {
    }

    public static class Twitter
    {
        /// <summary>
        /// Null until LogIn.
        /// </summary>
        public static TwitterSession Session { get; private set; }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            if (Session == null)
            {
                Session = new TwitterSession();
            }
            if (successCallback != null)
            {
                successCallback(Session);
            }
        }

        /// <summary>
        /// Reports success with an empty tweet id, as nothing was posted.
        /// </summary>
        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags,
            Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
        {
            Debug.Log("Twitter.Compose: '" + text + "' " + string.Join(" ", hashtags ?? new string[0]) + " with " + imageUri + " - nothing sent");
            if (successCallback != null)
            {
                successCallback(string.Empty);
            }
        }
    }
}
