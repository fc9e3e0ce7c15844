/*
 * Supplies an identity the app has already obtained elsewhere. setFacebookUser stores a user id, a
 * name and an optional token, and Authenticate hands the stored identity to the handler without
 * contacting any service.
 */
using UnityEngine;
using Alsanor.Lambda.Data;
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
    class FacebookIdentityProvider : IIdentityProvider
    {
        Identity facebookIdentity = null;

        public FacebookIdentityProvider()
        {
        }

        public string Id
        {
            get
            {
                return "facebook";
            }
        }

        /// <summary>
        /// Each call replaces the stored identity. When token is null, AuthenticationParams is left
        /// unset rather than holding an fb_token entry.
        /// </summary>
        public Unit setFacebookUser(string userId, string username, string token = null)
        {
                facebookIdentity = new Identity()
                {
                    IdentityProvider = this,
                    Passport = new Passport()
                    {
                        UserId = userId,
                        UserName = username,
                        ProviderId = this.Id
                    }
                };
            if (token != null)
            {
                facebookIdentity.AuthenticationParams = new System.Collections.Generic.Dictionary<string, string>()
                {
                    {"fb_token", token}
                };
            }
            return Unit.Default;
        }
        public void Authenticate (AuthenticationResultHandler resultHandler)
        {
            
            // Until setFacebookUser has run, the stored value is still null.
            resultHandler(Maybe.Return<Identity>(facebookIdentity));
        }
    }
}
