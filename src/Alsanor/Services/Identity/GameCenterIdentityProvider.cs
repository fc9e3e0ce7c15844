/*
 * Signs the local player in through Unity's Social API and reports an identity tagged game_center,
 * built from Social.localUser once sign-in succeeds. Alongside it are a marker attribute that
 * applies only to methods and a struct of Game Center verification fields, which can be printed or
 * turned into an escaped string array.
 */
using System;
using UnityEngine;
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
    public class GameCenterIdentityProvider : IIdentityProvider
    {
        static AuthenticationContext context;
        
        public GameCenterIdentityProvider ()
        {
        }

        public void Authenticate (AuthenticationResultHandler resultHandler)
        {
            Debug.Log("GameCenterIdentityProvider GameCenter calling authenticate");
            Identity i = null;
            // The handler is called from Unity's callback, not on return. On success the passport
            // is read from Social.localUser at that moment; on failure the handler gets
            // Maybe.Return of the identity variable, which is still null.
            Social.localUser.Authenticate ((bool success) => {
                Debug.Log("GameCenterIdentityProvider GameCenter authenticate result " + success);
                if (success) {
                    i = new Identity() 
                    {
                        Passport = new Passport() { UserId = Social.localUser.id, UserName = Social.localUser.userName, ProviderId = this.Id },
                        IdentityProvider = this
                    };
                    Debug.Log("GameCenterIdentityProvider GameCenter identity " + Social.localUser.id + " " + Social.localUser.userName);
                    resultHandler (Maybe.Just<Identity>(i));
                } else {
                    resultHandler (Maybe.Return<Identity>(i));
                }
            });
        }

        public string Id {
            get {
                return "game_center";
            }
        }
}
    class AuthenticationContext
    {
        public Identity Identity;
        public AuthenticationResultHandler ResultHandler;
    }

    /// <summary>
    /// Can be applied only to methods; its constructor accepts a Type and keeps nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t)
        {
        }
    }

    public struct GameCenterVerificationData
    {
        public string publicKeyUrl;
        public string signature;
        public string salt;
        public ulong timestamp;
        public string playerId;

        #region object overrides
        public override string ToString ()
        {
            return "GameCenterVerificationData - publicKeyUrl: " + this.publicKeyUrl + " ; signature: " + this.signature + " ; salt: " + this.salt + " timestamp: " + this.timestamp + " ; playerId: " + this.playerId;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The order is playerId, publicKeyUrl, timestamp, salt, signature. String fields are
        /// percent-encoded, so a null one makes Uri.EscapeDataString throw, while timestamp is
        /// plain decimal text.
        /// </summary>
        public string[] ToArray ()
        {
            return new string[] {
                Uri.EscapeDataString(this.playerId),
                Uri.EscapeDataString(this.publicKeyUrl),
                this.timestamp.ToString(),
                Uri.EscapeDataString(this.salt),
                Uri.EscapeDataString(this.signature)
            };
        }
        #endregion
    }
}
