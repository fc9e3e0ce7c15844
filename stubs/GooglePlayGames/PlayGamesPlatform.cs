// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): sign-in goes to the one local player behind Social.localUser.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform s_Instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new PlayGamesPlatform();
                }
                return s_Instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // Ignores the configuration, unlike the real platform, which is built from it.
            s_Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            // Unlike the real Activate, this leaves Social.Active unchanged.
            return Instance;
        }

        /// <summary>
        /// Silent or not, the local player signs in without being asked.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("PlayGamesPlatform: authenticating the local player" + (silent ? " silently" : string.Empty));
            }
            Social.localUser.Authenticate(callback);
        }
    }
}
