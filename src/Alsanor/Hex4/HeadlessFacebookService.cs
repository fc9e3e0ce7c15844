/*
 * Facebook service that never contacts Facebook. Its actions are empty and it reports itself
 * logged in. Identity strings are empty, counts are zero, and every list and sub-service is null.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4 {
    public class HeadlessFacebookService : IFacebookService {

        /// <summary>
        /// Nothing in this class raises onLogin or onLogout, so subscribers are never called from
        /// here.
        /// </summary>
        public event Action onLogin;
        public event Action onLogout;

        public void Login() {
        }

        public void Logout() {
        }

        public void AppInvite(string inviteCode = "") {
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers iterating the result must check for
        /// null first.
        /// </summary>
        public List<FacebookUser> GetUsersWithScoresForLevel(int levelIndex) {
            return null;
        }

        public void SavePersistentData() {
        }

        /// <summary>
        /// LoggedIn is reported even though userId and facebookId are empty, so code that gates on
        /// state proceeds with empty ids.
        /// </summary>
        public FacebookState state {
            get { return FacebookState.LoggedIn; }
        }

        public string userId {
            get { return string.Empty; }
        }

        public string facebookId {
            get { return string.Empty; }
        }

        public string userName {
            get { return string.Empty; }
        }

        public int friendsAmount {
            get { return 0; }
        }

        public int friendsPlayingAmount {
            get { return 0; }
        }

        public List<FacebookUser> usersPlayingGame {
            get { return null; }
        }

        public List<FacebookUser> friendsNotPlaying {
            get { return null; }
        }

        public FacebookBasicDataSubService basicDataService {
            get { return null; }
        }

        public FacebookImageService imageService {
            get { return null; }
        }

        public FacebookRequestSubService requestService {
            get { return null; }
        }
    }
}
