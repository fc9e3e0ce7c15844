/*
 * Periodically pulls the logged-in user's profile and friend list from the Graph API and writes
 * the result into the shared FacebookService state. Login on the owning service activates polling
 * and sets the next pull time to zero, so the first Update after login sends a request, and logout
 * stops further requests. Each request clears the not-playing list and invitable count up front.
 * The callback rebuilds usersPlayingGame with the local player first and then raises
 * onBasicDataUpdate. A failed request reschedules the next pull sooner instead of after the full
 * interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;

namespace Alsanor.Hex4 {

    public class FacebookBasicDataSubService : FacebookSubService {
        /// <summary>
        /// Seconds between successful pulls, compared against the time passed to Update.
        /// </summary>
        private const float PULL_BASIC_DATA_INTERVALL = 3600f;
        private const int FRIENDS_CAP = 40;

        private bool _active;
        private float _nextPullBasicData;

        /// <summary>
        /// Starts with an empty handler, so invoking it never needs a null check.
        /// </summary>
        public event Action onBasicDataUpdate = () => {};

        public FacebookBasicDataSubService ( FacebookService facebookService) : base(facebookService) {
            _facebookService.onLogin += () => {
                _active = true;
                _nextPullBasicData = 0;
            };
            _facebookService.onLogout += () => {
                _active = false;
            };
        }

        /// <summary>
        /// The next pull time is moved forward right after sending, so no second request goes out
        /// until the interval has passed or a failure pulls the time back.
        /// </summary>
        public override void Update(float currentTime) {
            if (_active && currentTime > _nextPullBasicData) {
                FB.API("/me?fields=id,first_name,devices,friends.fields(first_name,id,devices)", HttpMethod.GET, GetBasicDataCallback);
                _facebookService.friendsNotPlaying.Clear();
                _facebookService.invitableFriendsAmount = 0;
                _nextPullBasicData = currentTime + PULL_BASIC_DATA_INTERVALL;
            }
        }

        private void GetBasicDataCallback(IGraphResult result) {
            if (result.Error != null) {
                Log.Warning("Failed to retrieve basic Facebook data", string.Empty);
                // Moves the next pull to 600 seconds after the failed request was sent: for a
                // request sent at 100 the next pull was 3700 and becomes 700.
                _nextPullBasicData = _nextPullBasicData - PULL_BASIC_DATA_INTERVALL + 600;
                return;
            }

            // usersPlayingGame is cleared only when the call succeeded, so a failure leaves the
            // previous list in place.
            int oldFriendsPlaying = _facebookService.usersPlayingGame.Count;
            _facebookService.usersPlayingGame.Clear();
            IDictionary<string, object> resDict = result.ResultDictionary;

            object responseDict;

            if (resDict.TryGetValue("friends", out responseDict)) {
                object friends;
                object id;
                object name;
                IDictionary<string, object> friendDict = (IDictionary<string, object>)responseDict;
                if (friendDict.TryGetValue("data", out friends)) {
                    IList<object> frParse = (IList<object>)friends;
                    // Counts every entry in the friend list, including ones skipped below for
                    // lacking an id or name, and is not limited by the cap.
                    _facebookService.friendsPlayingAmount = frParse.Count;
                    // The local player is recreated on each successful pull and registered under
                    // the current token's user ID, replacing any earlier entry.
                    _facebookService.myself = new FacebookUser(FacebookService.GetUserID());
                    _facebookService.myself.isPlayingGame = true;
                    _facebookService.myself.isLocalPlayer = true;
                    _facebookService.users[FacebookService.GetUserID()] = _facebookService.myself;
                    if (resDict.TryGetValue("first_name", out name)) {
                        _facebookService.myself.name = (string)name;
                    }
                    _facebookService.usersPlayingGame.Add(_facebookService.myself);

                    for (int i = 0; i < frParse.Count; i++) {
                        IDictionary<string, object> dict = (IDictionary<string, object>)frParse[i];
                        if (dict.TryGetValue("id", out id) && dict.TryGetValue("first_name", out name)) {
                            string id_ = (string)id;
                            FacebookUser curr;
                            // Existing FacebookUser objects are reused, so references held
                            // elsewhere see the updated name and flag.
                            if (!_facebookService.users.TryGetValue(id_, out curr)) {
                                curr = new FacebookUser(id_);
                                _facebookService.users[id_] = curr;
                            }
                            curr.name = (string)name;
                            curr.isPlayingGame = true;
                            // The local player is already in the list, so friends are added while
                            // the count is 40 or less, and the list stops growing at 41 entries
                            // including the local player.
                            if (_facebookService.usersPlayingGame.Count <= FRIENDS_CAP && curr != _facebookService.myself) {
                                _facebookService.usersPlayingGame.Add(curr);
                            }
                        }
                    }
                    Log.Info("FACEBOOK : FRIENDS PLAYING GAME = " + _facebookService.usersPlayingGame.Count + " (BEFORE: " + oldFriendsPlaying + ")");
                    // The owning service's handler saves persistent data and loads pictures, so it
                    // has to run after the lists are complete.
                    onBasicDataUpdate();


                }
            }
        }

        private void GetInviteableFriendsCallback(IGraphResult result) {
            if (result.Error != null) {
                Log.Info("Failed to retrieve invitable friends Facebook data");
                _nextPullBasicData = _nextPullBasicData - PULL_BASIC_DATA_INTERVALL + 600;
                return;
            }

            _facebookService.friendsNotPlaying.Clear();
            // Expects the raw response to be a JSON array at top level, each element an object
            // with id and first_name.
            IList<object> friends = (IList<object>) Json.Deserialize(result.RawResult);
            object id;
            object name;
            int oldFriendsCount = _facebookService.invitableFriendsAmount;
            // Uses the full array length, including entries skipped below for missing fields.
            _facebookService.invitableFriendsAmount = friends.Count;
            Log.Info("FACEBOOK : INVITABLE FRIENDS = " + _facebookService.invitableFriendsAmount + " (BEFORE: " + oldFriendsCount + ")");
            for (int i = 0; i < friends.Count; i++) {
                IDictionary<string, object> dict = (IDictionary<string, object>)friends[i];
                if (dict.TryGetValue("id", out id) && dict.TryGetValue("first_name", out name)) {
                    string id_ = (string)id;
                    FacebookUser curr;
                    if (!_facebookService.users.TryGetValue(id_, out curr)) {
                        curr = new FacebookUser(id_);
                        _facebookService.users[id_] = curr;
                    }
                    curr.name = (string)name;
                    curr.isPlayingGame = false;
                    _facebookService.friendsNotPlaying.Add(curr);
                }
            }
            onBasicDataUpdate();
        }
    }

}
