using Pitaya.Services;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The account already bound to a social ID the player just signed in with.
    /// </summary>
    public class SocialConflictData
    {
        public string conflictUserId;
        public SocialData conflictSocialData;
        public IUser conflictUserData;
    }
}
