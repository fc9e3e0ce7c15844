using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using GooglePlayGames;
using PitayaUnity;
using UnityEngine;

namespace Pitaya.Services
{
    /// <summary>
    /// The game's client for its server: each call is a request (a route and its body) sent
    /// through the PitayaUnity transport with the account id of this device and the player's own
    /// fields; the JSON replies come on a later frame and are turned into game state, events and
    /// views here.
    /// </summary>
    public class PitayaService : MonoBehaviour, IPitayaService
    {
        private const string USER_ID_FILE = "pitayaUserIDData";
        private const string SCREENSHOT_FILE = "screenshot.jpg";
        private const string PROVIDER_GOOGLE_PLAY = "google_play";
        private const string PROVIDER_GAME_CENTER = "game_center";

        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private PitayaClient _client;
        private PitayaUserIDData _idData;
        private string _inviteCode;
        private bool _askingUserIDs;
        private List<Action> _waitingForAccount = new List<Action>();
        private IUser _user;
        private SaveUserSignal _saveUser;
        private bool _signedIn;
        private ServerCommunicationErrorSignal _serverCommunicationErrorSignal;
        private ServerCommunicationSignal _serverCommunicationSignal;

        public static PitayaService Instance { get; private set; }

        public static string ScreenshotFileName()
        {
            return Path.Combine(Application.persistentDataPath, SCREENSHOT_FILE);
        }

        #region state

        public ServerCommunicationErrorSignal serverCommunicationErrorSignal
        {
            set { _serverCommunicationErrorSignal = value; }
        }

        public ServerCommunicationSignal serverCommunicationSignal
        {
            set { _serverCommunicationSignal = value; }
        }

        public bool isOnCommunication { get; set; }
        public JSONNode activityArray { get; set; }
        public DateTime serverDate { get; set; }
        public bool isServerConect { get; set; }
        public float gameTimeOfLastSynServer { get; set; }
        public Dictionary<int, Notice> allNotices { get; set; }
        public List<int> matchNoticeList { get; set; }
        public List<int> matchNoticePopUp { get; set; }
        public List<FriendData> allFriends { get; set; }
        public List<MailData> mailDatas { get; set; }
        public SocialIDLoginStatusChangedSignal socialIDLoginStatusChangedSignal { get; set; }

        /// <summary>
        /// The server time of the last sync plus the real time played since.
        /// </summary>
        public DateTime nowDate
        {
            get { return serverDate.AddSeconds(UnityEngine.Time.realtimeSinceStartup - gameTimeOfLastSynServer); }
        }

        void Awake()
        {
            Instance = this;
            allNotices = new Dictionary<int, Notice>();
            matchNoticeList = new List<int>();
            matchNoticePopUp = new List<int>();
            allFriends = new List<FriendData>();
            mailDatas = new List<MailData>();
            serverDate = DateTime.Now;
            gameTimeOfLastSynServer = UnityEngine.Time.realtimeSinceStartup;
            isServerConect = true;

            _client = new PitayaClient();
            _idData = LoadUserIDData();
            GetUserIDs();
            getActivitySwitch();
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        #endregion

        #region account

        /// <summary>
        /// Makes sure the device has an account on the server: a missing id is created by the
        /// server and written to the device, an id the server no longer knows is registered again.
        /// The reply also tells the account's invite code. One request at a time, so a new device
        /// gets one account.
        /// </summary>
        public void GetUserIDs()
        {
            if (_askingUserIDs)
            {
                return;
            }
            _askingUserIDs = true;
            Send("user/ids", json =>
            {
                _askingUserIDs = false;
                JSONNode data = JSON.Deserialize(json).GetNode("data");
                _inviteCode = data.GetString("invite_code");
                if (_idData == null || string.IsNullOrEmpty(_idData.user_id))
                {
                    _idData = new PitayaUserIDData { user_id = data.GetString("user_id") };
                    SaveUserIDPersistentData();
                    List<Action> waiting = _waitingForAccount;
                    _waitingForAccount = new List<Action>();
                    waiting.ForEach(send => send());
                }
            }, null, false);
        }

        public void GetUserIDsDelay()
        {
            Invoke("GetUserIDs", 1f);
        }

        public PitayaUserIDData GetPitayaUserIDData()
        {
            return _idData;
        }

        /// <summary>
        /// Writes the id data to the device; after an account switch the new id is the one loaded
        /// next time, and the server is asked for that account.
        /// </summary>
        public void SaveUserIDPersistentData()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, USER_ID_FILE), JSON.Serialize(_idData));
            GetUserIDs();
        }

        public string GetInviteID()
        {
            return _inviteCode;
        }

        public void InitUserDataContext(IUser userParameter, SaveUserSignal saveUserParameter)
        {
            _user = userParameter;
            _saveUser = saveUserParameter;
            GetUserIDs();
        }

        /// <summary>
        /// Uploads the user's exported data as the account's save.
        /// </summary>
        public void WriteToBucket()
        {
            if (_user == null)
            {
                return;
            }
            call_api("user/bucket/write", null, new List<object> { _user.ExportToNetwork() });
            Debug.Log("PitayaService: user data written to the bucket of " + UserID());
        }

        /// <summary>
        /// Fetches the account's uploaded save; when it is newer than the device's (a higher
        /// saveVer), the user takes it over and saves it locally.
        /// </summary>
        public void ReadFromPlayer()
        {
            string userId = UserID();
            call_api("user/bucket", json =>
            {
                JSONNode bucket = JSON.Deserialize(json).GetNode("data");
                if (_user == null || bucket == null)
                {
                    return;
                }
                if (bucket.GetLong(User.SAVE_VER, 0) > _user.saveVer)
                {
                    _user.UpdateNetwork(bucket);
                    if (_saveUser != null)
                    {
                        _saveUser.Dispatch(true);
                    }
                    Debug.Log("PitayaService: user data restored from the bucket of " + userId);
                }
            });
        }

        public void syncPlayerData(string userName, string avatar, int totalstars, int levels, int current_level, int level_stars, int level_score, int recieve_heart, int event_levels, string banner, RestfulCallback callback = null, bool netScout = false)
        {
            call_api("user/sync", callback, new List<object> { userName, avatar.ToInt(), totalstars, current_level }, netScout);
        }

        #endregion

        #region sign-in

        public void GameCenterSignin()
        {
            UnityEngine.Social.localUser.Authenticate(success => OnPlatformSignedIn(success, PROVIDER_GAME_CENTER));
        }

        public void GooglePlaySignin()
        {
            PlayGamesPlatform.Instance.Authenticate(success => OnPlatformSignedIn(success, PROVIDER_GOOGLE_PLAY), false);
        }

        public void SignOut()
        {
            _signedIn = false;
            Debug.Log("PitayaService: signed out");
            if (socialIDLoginStatusChangedSignal != null)
            {
                socialIDLoginStatusChangedSignal.Dispatch(false);
            }
        }

        public bool IsLoggedIn()
        {
            return _signedIn;
        }

        private void OnPlatformSignedIn(bool success, string provider)
        {
            if (!success)
            {
                Debug.Log("PitayaService: " + provider + " sign-in failed");
                return;
            }
            _signedIn = true;
            if (socialIDLoginStatusChangedSignal != null)
            {
                socialIDLoginStatusChangedSignal.Dispatch(true);
            }
            PutSocialBindID(new SocialData
            {
                ProviderID = provider,
                SocialID = UnityEngine.Social.localUser.id,
                SocialName = UnityEngine.Social.localUser.userName
            });
        }

        /// <summary>
        /// Binds the platform account to this account. When another account of the server already
        /// holds it, the reply names that account and its save: nothing is bound and
        /// ChangeAccount_UGUI offers to switch to that account.
        /// </summary>
        public void PutSocialBindID(SocialData sData)
        {
            call_api("social/bind", json =>
            {
                JSONNode owner = JSON.Deserialize(json).GetNode("data");
                if (owner != null)
                {
                    User conflictUser = new User();
                    JSONNode bucket = owner.GetNode("bucket");
                    if (bucket != null)
                    {
                        conflictUser.UpdateLocal(bucket);
                    }
                    calmefen.UIManager.OpenUI<ChangeAccount_UGUI>(new GameDataEventArgs.SocialIDConflictArg
                    {
                        socialConflictData = new SocialConflictData
                        {
                            conflictUserId = owner.GetString("user_id"),
                            conflictSocialData = sData,
                            conflictUserData = conflictUser
                        }
                    });
                    return;
                }

                if (sData.ProviderID == PROVIDER_GOOGLE_PLAY)
                {
                    _idData.google_play_id = sData.SocialID;
                }
                else if (sData.ProviderID == PROVIDER_GAME_CENTER)
                {
                    _idData.game_center_id = sData.SocialID;
                }
                SaveUserIDPersistentData();
                Debug.Log("PitayaService: " + sData.ProviderID + " account " + sData.SocialID + " bound to " + UserID());

                if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.AchievementDataRefresh>())
                {
                    Achievement.Achievement_Type type = sData.ProviderID == PROVIDER_GOOGLE_PLAY
                        ? Achievement.Achievement_Type.Achievement_Type_Bind_GooglePlay
                        : Achievement.Achievement_Type.Achievement_Type_Bind_GameCenter;
                    this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(type, 1));
                }
                if (calmefen.Base.EventManager.HasEventID<GameDataEventArgs.AchievementSaveArg>())
                {
                    this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
                }
            }, new List<object> { sData.ProviderID, sData.SocialID });
        }

        public void getFBBind(string fb_id, RestfulCallback callback = null)
        {
            call_api("facebook/bind", callback, new List<object> { fb_id });
        }

        /// <summary>
        /// Facebook friends who have an account on the server become friends.
        /// </summary>
        public void syncFBFriendIds(string fbids)
        {
            call_api("facebook/friends", null, new List<object> { fbids });
        }

        #endregion

        #region friends

        public void getFriendIdList(RestfulCallback callback = null)
        {
            call_api("friend/ids", callback);
        }

        /// <summary>
        /// By default the fields asked are name (base64), head and the uploaded main and event
        /// level lists (JSON text).
        /// </summary>
        public void getPlayersDataList(List<string> userIds, List<System.Object> userField = null, RestfulCallback callback = null)
        {
            call_api("player/list", callback, new List<object> { userIds, userField ?? DefaultPlayerFields() });
        }

        /// <summary>
        /// An unknown code gives status 200 with empty data.
        /// </summary>
        public void getPlayerDatasByCode(RestfulCallback callback, string inviteCode, List<System.Object> dataList = null)
        {
            call_api("player/by_code", callback, new List<object> { inviteCode, dataList ?? DefaultPlayerFields() });
        }

        public void searchByCode(string inviteCode, RestfulCallback callback = null)
        {
            getPlayerDatasByCode(callback, inviteCode);
        }

        public void getInviteCode(RestfulCallback callback)
        {
            call_api("invite/code", callback);
        }

        public void getInviteCount(RestfulCallback callback = null)
        {
            GetInviteFriendCount(callback);
        }

        /// <summary>
        /// Counts the accounts that added this player by invite code; data is the count as text.
        /// </summary>
        public void GetInviteFriendCount(RestfulCallback callback = null)
        {
            call_api("invite/count", callback);
        }

        /// <summary>
        /// As GetInviteFriendCount, only invites made between the two times (yyyyMMddHHmm).
        /// </summary>
        public void GetInviteFriendCountNew(string startTime, string endTime, RestfulCallback callback = null)
        {
            call_api("invite/count", callback, new List<object> { startTime, endTime });
        }

        /// <summary>
        /// Status 404 for an unknown code, 400 for the player's own code, 405 for a friend already
        /// added. Adding by someone's code counts as being invited by them.
        /// </summary>
        public void addFriendByCode(string inviteCode, bool isReturnList, RestfulCallback callback = null)
        {
            call_api("friend/add_by_code", callback, new List<object> { inviteCode, isReturnList });
        }

        public void addFriendById(string friendID, bool isReturnList, RestfulCallback callback = null)
        {
            call_api("friend/add", callback, new List<object> { friendID, isReturnList });
        }

        public void deleteFriend(string fids, bool isReturnList, RestfulCallback callback = null)
        {
            call_api("friend/delete", callback, new List<object> { fids, isReturnList });
        }

        /// <summary>
        /// Puts an add_friend_mail in the other player's mailbox; deleting it with isAcceptInvite
        /// set, or friendAccept, makes the two friends.
        /// </summary>
        public void friendRequest(string friendID, RestfulCallback callback = null)
        {
            call_api("friend/request", callback, new List<object> { friendID });
        }

        public void friendAccept(string friendID, RestfulCallback callback = null)
        {
            call_api("friend/accept", callback, new List<object> { friendID });
        }

        public void inviteShare(SocialType socialType)
        {
            Debug.Log("PitayaService: invite shared via " + socialType + " with code " + _inviteCode);
        }

        private static List<object> DefaultPlayerFields()
        {
            return new List<object> { "user_name", "user_head", User.MAIN_LEVELS_DATA, User.EVENT_LEVELS_DATA };
        }

        #endregion

        #region mail

        public void getMailList(RestfulCallback callback = null)
        {
            call_api("mail/list", callback);
        }

        public void getMailCount(RestfulCallback callback = null)
        {
            call_api("mail/count", callback);
        }

        /// <summary>
        /// Sends num mails of the type to each listed player (ids joined by commas); 404 when none
        /// of them exists.
        /// </summary>
        public void sendMail(string sendType, string fids, int num = 1, RestfulCallback callback = null)
        {
            call_api("mail/send", callback, new List<object> { sendType, fids, num });
        }

        public void recieveMail(string mail_id, RestfulCallback callback = null)
        {
            call_api("mail/receive", callback, new List<object> { mail_id });
        }

        /// <summary>
        /// Deletes the listed mails (ids joined by commas); 404 when none was there. With
        /// isAcceptInvite a deleted add_friend_mail makes its sender a friend.
        /// </summary>
        public void deleteMail(string mail_id, bool isAcceptInvite = true, RestfulCallback callback = null)
        {
            call_api("mail/delete", callback, new List<object> { mail_id, isAcceptInvite });
        }

        #endregion

        #region ranks and progress

        /// <summary>
        /// All accounts of the server ordered by stars, then level, one page of 20 (page 0 first).
        /// The given values update the player's own entry first.
        /// </summary>
        public void getRankList(int page, string cur_name, string cur_avatar, int cur_level, int cur_stars, string banner, RestfulCallback callback = null)
        {
            call_api("rank/list", callback, new List<object> { page, cur_name, cur_avatar.ToInt(), cur_level, cur_stars, banner });
        }

        public void getLevelScore(int level, int count = 3, RestfulCallback callback = null)
        {
            call_api("rank/level", callback, LevelRankingBody(level, count));
        }

        /// <summary>
        /// The player and their friends with a score on the level, best first, at most rankCount.
        /// </summary>
        public void GetLevelRankList(string rankType, int rankCount, int levelID, int activityID, RestfulCallback callback = null)
        {
            call_api("rank/level", callback, LevelRankingBody(levelID, rankCount));
        }

        /// <summary>
        /// The furthest level and the stars of the player and of each friend.
        /// </summary>
        public void GetLevelsProgress(RestfulCallback callback)
        {
            call_api("rank/progress", callback);
        }

        /// <summary>
        /// The level and the count, and the player's own score on the level when the user is known
        /// (else the server looks it up in the uploaded save).
        /// </summary>
        private List<object> LevelRankingBody(int levelID, int count)
        {
            var body = new List<object> { levelID, count };
            if (_user != null)
            {
                body.Add(_user.GetScore(levelID));
            }
            return body;
        }

        #endregion

        #region check-ins and activities

        /// <summary>
        /// Checks the player in for today; on the first check-in of a day the continuous login
        /// bonus view opens on the day reached (1 to 7, back to 1 after a missed day or day 7). A
        /// failed check-in raises CheckContinousLoginBonusError.
        /// </summary>
        public void CheckContinousLoginBonus()
        {
            checkIn(json =>
            {
                JSONNode node = JSON.Deserialize(json);
                if (node == null || node.GetInt("status", 0) != 200)
                {
                    this.InvokeEvent(new GameDataEventArgs.CheckContinousLoginBonusError());
                    return;
                }
                JSONNode data = node.GetNode("data");
                if (!data.GetBoolean("is_new"))
                {
                    return;
                }
                int day = data.GetInt("count");
                if (_user != null)
                {
                    _user.checkInCount = day;
                    _user.hasCheckInDay = true;
                }
                calmefen.UIManager.OpenUI<ContinousLoginBonusView_UGUI>(new UIViewArgs.OpenContinousLoginBonusViewArg
                {
                    curLoginDay = day,
                    isReward = true
                });
            }, false);
        }

        public void checkIn(RestfulCallback callback = null, bool netScout = true)
        {
            call_api("checkin", callback, null, netScout);
        }

        public void getCheckIn(RestfulCallback callback = null, bool netScout = true)
        {
            call_api("checkin/get", callback, null, netScout);
        }

        public void eventCheckIn(RestfulCallback callback = null, bool netScout = false)
        {
            call_api("checkin/event", callback, null, netScout);
        }

        /// <summary>
        /// The reply sets activityArray, and the activity config from it, before the callback
        /// runs.
        /// </summary>
        public void getActivitySwitch(RestfulCallback callback = null, bool netScout = false)
        {
            call_api("activity/list", json =>
            {
                activityArray = JSON.Deserialize(json).GetNode("data");
                ModelInstance.Instance.activityConfigService.Update(activityArray);
                if (callback != null)
                {
                    callback(json);
                }
            }, null, netScout);
        }

        public void SyncActivityConfig()
        {
            getActivitySwitch();
        }

        /// <summary>
        /// Refreshes allNotices from the server's notices and, when they come, the lists of
        /// those that match this device and player (matchNoticeList) and of those among them that
        /// pop up by themselves (matchNoticePopUp), highest order first.
        /// </summary>
        public void RequestNoticeList()
        {
            call_api("notice/list", json =>
            {
                allNotices.Clear();
                var matched = new List<Notice>();
                foreach (JSONNode item in JSON.Deserialize(json).GetCollection("data"))
                {
                    var notice = new Notice();
                    notice.Update(item);
                    allNotices[notice.ID] = notice;
                    if (IsMatch(notice))
                    {
                        matched.Add(notice);
                    }
                }
                matched.Sort((a, b) => b.order.CompareTo(a.order));
                matchNoticeList = matched.ConvertAll(n => n.ID);
                matchNoticePopUp = matched.FindAll(n => n.pop_up == (int)Notice.Pop_Up_Type.Auto_Pop_Up).ConvertAll(n => n.ID);
            });
        }

        private bool IsMatch(Notice notice)
        {
            if (notice.platform != (int)Notice.PlatformType.All_Platform && notice.platform != CurrentNoticePlatform())
            {
                return false;
            }
            if (notice.language != (int)Notice.LanguageType.All_Language && notice.language != CurrentNoticeLanguage())
            {
                return false;
            }
            if (GlobalGameFunction.IsApplicationVersionLessThan(notice.version_min))
            {
                return false;
            }
            DateTime now = DateTime.Now;
            DateTime time;
            if (DateTime.TryParse(notice.start_time, out time) && time > now)
            {
                return false;
            }
            if (DateTime.TryParse(notice.end_time, out time) && time < now)
            {
                return false;
            }
            return _user == null || _user.GetMaxClearedMainLevel() >= notice.unlock_level;
        }

        private static int CurrentNoticePlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return (int)Notice.PlatformType.Android_Platform;
                case RuntimePlatform.IPhonePlayer:
                    return (int)Notice.PlatformType.IOS_Platform;
                default:
                    return (int)Notice.PlatformType.All_Platform;
            }
        }

        private static int CurrentNoticeLanguage()
        {
            switch (calmefen.Localization.GetCurrentLanguage())
            {
                case SystemLanguage.Japanese:
                    return (int)Notice.LanguageType.Japanese_Language;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    return (int)Notice.LanguageType.Chinese_Language;
                default:
                    return (int)Notice.LanguageType.English_Language;
            }
        }

        #endregion

        #region time

        public void pingServer(RestfulCallback callback = null, bool netScout = true)
        {
            call_api("time", callback, null, netScout);
        }

        /// <summary>
        /// The reply also resets serverDate (through RespGetServerDate) before the callback runs.
        /// </summary>
        public void getServerDate(RestfulCallback callback = null)
        {
            call_api("time", json =>
            {
                RespGetServerDate(json);
                if (callback != null)
                {
                    callback(json);
                }
            });
        }

        public void RespGetServerDate(string json)
        {
            JSONNode node = JSON.Deserialize(json);
            if (node == null || node.GetInt("status", 0) != 200)
            {
                return;
            }
            serverDate = DateTimeFromUnixTimestampMillis(node.GetNode("data").GetLong("time")).ToLocalTime();
            gameTimeOfLastSynServer = UnityEngine.Time.realtimeSinceStartup;
            isServerConect = true;
        }

        public DateTime DateTimeFromUnixTimestampMillis(long servertime)
        {
            return UNIX_EPOCH.AddMilliseconds(servertime);
        }

        #endregion

        #region receipts, logs and files

        public void ValidateReceipt(string productID, string transactionID, string receipt, string storeType, RestfulCallback callback = null)
        {
            call_api("receipt/validate", callback, new List<object> { productID, transactionID, receipt, storeType });
        }

        public void SendLogInfo(string category, List<System.Object> info, RestfulCallback callback = null, bool netScout = false)
        {
            call_api("log", callback, new List<object> { category, info ?? new List<object>() }, netScout);
        }

        public void syncEcnomicLaw(EcnomicLawData data, string source, RestfulCallback callback = null)
        {
            call_api("log/currency", callback, new List<object> { source, data });
        }

        /// <summary>
        /// There is no file server: only a copy already under persistentDataPath loads; otherwise
        /// doneAction gets a null texture.
        /// </summary>
        public void loadTextureFile(string localfile, string remoteFile, Action<Texture, string> doneAction, bool useVersion = true)
        {
            string path = Path.Combine(Application.persistentDataPath, localfile);
            StartCoroutine(Later(() =>
            {
                Texture2D texture = null;
                if (File.Exists(path))
                {
                    texture = new Texture2D(2, 2);
                    if (!texture.LoadImage(File.ReadAllBytes(path)))
                    {
                        texture = null;
                    }
                }
                if (doneAction != null)
                {
                    doneAction(texture, localfile);
                }
            }));
        }

        /// <summary>
        /// Sends the query (a route of the server) and its body; on a new device the request waits
        /// until the server has given the device its account.
        /// </summary>
        public void call_api(string query, RestfulCallback callback = null, List<System.Object> bodyList = null, bool netScout = false)
        {
            if (UserID() == null)
            {
                _waitingForAccount.Add(() => Send(query, callback, bodyList, netScout));
                return;
            }
            Send(query, callback, bodyList, netScout);
        }

        /// <summary>
        /// Hands the request to the transport with the account id and the player's own fields;
        /// the reply goes to the callback on a later frame. With netScout the communication
        /// signal reports the request (false) and its answer (true).
        /// </summary>
        private void Send(string query, RestfulCallback callback, List<System.Object> bodyList, bool netScout)
        {
            bool scout = netScout && _serverCommunicationSignal != null;
            if (scout)
            {
                _serverCommunicationSignal.Dispatch(false);
            }
            _client.Request(query, UserID(), PlayerFields(), bodyList, json =>
            {
                if (scout)
                {
                    _serverCommunicationSignal.Dispatch(true);
                }
                if (callback != null)
                {
                    callback(json);
                }
            });
        }

        #endregion

        #region helpers

        private static PitayaUserIDData LoadUserIDData()
        {
            string path = Path.Combine(Application.persistentDataPath, USER_ID_FILE);
            return File.Exists(path) ? JSON.Deserialize<PitayaUserIDData>(File.ReadAllText(path)) : null;
        }

        private string UserID()
        {
            return _idData != null ? _idData.user_id : null;
        }

        /// <summary>
        /// The player's name, head, furthest level and stars, sent with each request once the
        /// user is known.
        /// </summary>
        private Dictionary<string, object> PlayerFields()
        {
            if (_user == null)
            {
                return null;
            }
            var fields = new Dictionary<string, object>();
            fields["user_name"] = _user.userName ?? string.Empty;
            fields["user_head"] = _user.head;
            fields["max_level"] = _user.maxWillClearLevelID;
            fields["stars"] = _user.allLevelStarsCount;
            return fields;
        }

        private static IEnumerator Later(Action action)
        {
            yield return null;
            action();
        }

        #endregion
    }
}
