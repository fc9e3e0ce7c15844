/*
 * Supplies a fixed identity for sign-in. SetPassport builds and stores an Identity whose passport
 * carries the given user data and this provider's Id. Authenticate hands that stored value to the
 * handler, wrapped with Maybe.Return.
 */
using Alsanor.Lambda.Control;
using Alsanor.Services.Identity;

namespace Alsanor.Hex4 
{
    public class DummyIdentityProvider : IIdentityProvider
    {
        private Identity _identity;

        public void SetPassport(string userId, string userName)
        {
            _identity = new Identity
                  {
                      IdentityProvider = this,
                      Passport = new Passport
                      {
                          UserId = userId,
                          UserName = userName,
                          ProviderId = Id
                      }
                  };
        }

        public string Id
        {
            get {
                return "game_center";
            }
        }

        public void Authenticate(AuthenticationResultHandler resultHandler)
        {
            // Passes whatever SetPassport stored last, or null when it was never called.
            resultHandler(Alsanor.Lambda.Control.Monad.Maybe.Return<Identity>(_identity));
        }
    }
}
