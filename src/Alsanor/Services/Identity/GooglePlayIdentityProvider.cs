/*
 * Signs the player in with the Google Play Games plugin and reports an identity tagged
 * google_play. The constructor configures and activates the plugin, after which Social.localUser
 * refers to the Play Games user. Authenticate then asks the plugin to sign in, silently or not
 * according to Silent, and builds the passport from Social.localUser when the callback reports
 * success.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Alsanor.Lambda.Control.Monad;
using System.Collections.Generic;

namespace Alsanor.Services.Identity
{
    public class GooglePlayIdentityProvider : IIdentityProvider
    {
        /// <summary>
        /// Each construction reinitializes and reactivates the shared PlayGamesPlatform instance
        /// with a default configuration and plugin debug logging switched on. Silent starts false,
        /// so sign-in is interactive unless the caller changes it.
        /// </summary>
        public GooglePlayIdentityProvider ()
        {
            var config = new PlayGamesClientConfiguration.Builder().Build ();
            PlayGamesPlatform.InitializeInstance (config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate ();
            this.Silent = false;
        }

        public bool Silent { get; set; }
        public void Authenticate (AuthenticationResultHandler resultHandler)
        {
            
            Debug.Log("GooglePlayIdentityProvider PlayGames calling authenticate");
            Action<bool> callback = (bool success) => {
                Debug.Log("GooglePlayIdentityProvider PlayGames authenticate result " + success);
                if(success){
                    Debug.Log("GooglePlayIdentityProvider PlayGames identity " + Social.localUser.id + " " + Social.localUser.userName);
                    Maybe<Identity> idm = Maybe.Return<Identity>(CreateIdentityWithToken(null));
                    resultHandler(idm);
                }else{
                    resultHandler(Maybe.Return<Identity>((Identity) null));
                }
            };
            PlayGamesPlatform.Instance.Authenticate(callback, Silent);
        }

        /// <summary>
        /// The idToken becomes the value under the token key; Authenticate passes null here.
        /// </summary>
        private Identity CreateIdentityWithToken (string idToken)
        {
            var passport = new Passport () {
                UserId = Social.localUser.id,
                UserName = Social.localUser.userName,
                ProviderId = this.Id
            };
            
            return new Identity () {
                Passport = passport,
                IdentityProvider = this,
                AuthenticationParams = new Dictionary<string, string>() {
                    {"token", idToken}
                }
            };

        }

        public string Id {
            get {
                return "google_play";
            }
        }
    }
}
