/*
 * Facebook integration: login and logout with events and a FacebookState, user ids and name, and
 * friend counts and lists split by whether they play. It offers sub-services for basic data,
 * images and requests, app invites with a code defaulting to empty, per-level score lookups and
 * saving persistent data.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public interface IFacebookService
    {
        event System.Action onLogin;
        event System.Action onLogout;

        FacebookState state { get; }

        string userId { get; }
        string facebookId { get; }
        string userName { get; }
        int friendsAmount { get; }
        int friendsPlayingAmount { get; }

        List<FacebookUser> usersPlayingGame { get; }
        List<FacebookUser> friendsNotPlaying { get;}

        FacebookBasicDataSubService basicDataService { get; }
        FacebookImageService imageService { get; }
        FacebookRequestSubService requestService { get; }
        
        void Login();
        void Logout();

        void AppInvite(string inviteCode ="");

        List<FacebookUser> GetUsersWithScoresForLevel(int levelIndex);
        void SavePersistentData();
    }
}
