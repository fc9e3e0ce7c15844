// Stand-in for the Pitaya game server and its client (Pitaya.Services.PitayaService): an in-process server kept in a file under persistentDataPath; replies come as JSON on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using GooglePlayGames;
using UnityEngine;

namespace Pitaya.Services
{
    /// <summary>
    /// Holds the server's data (players, their friends, mailboxes, check-ins and uploaded saves,
    /// notices and activities) and answers the client calls from it. The only player is the one
    /// on this device unless earlier accounts of this device are still in the server file, so
    /// friend lists stay empty until friends are added. Receipts are always refused.
    /// </summary>
    public class PitayaService : MonoBehaviour, IPitayaService
    {
        private const string SERVER_FILE = "pitaya_server.json";
        private const string USER_ID_FILE = "pitayaUserIDData";
        private const string SCREENSHOT_FILE = "screenshot.jpg";
        private const string PROVIDER_GOOGLE_PLAY = "google_play";
        private const string PROVIDER_GAME_CENTER = "game_center";
        private const string PROVIDER_FACEBOOK = "facebook";
        private const string DAY_FORMAT = "yyyy-MM-dd";
        private const string INVITE_TIME_FORMAT = "yyyyMMddHHmm";
        private const string INVITE_CODE_CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private const int LOGIN_BONUS_DAYS = 7;
        private const int RANK_PAGE_SIZE = 20;
        // A new server runs the daily login bonus of type 1 (ActivityType.LoginBonus) and event
        // map 1 (ActivityType.EventMap_1: map id, first and last level, its map pieces).
        private const string DEFAULT_ACTIVITIES = "[{\"id\":20,\"start_time\":\"2020-01-01 00:00:00\",\"end_time\":\"2099-12-31 23:59:59\",\"enabled\":true,\"extra\":\"1\"},"
            + "{\"id\":10,\"start_time\":\"2020-01-01 00:00:00\",\"end_time\":\"2099-12-31 23:59:59\",\"enabled\":true,\"extra\":\"1,10001,10003,eventMap_1\"}]";

        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly System.Random _random = new System.Random();

        private ServerState _state;
        private PitayaUserIDData _idData;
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

            LoadState();
            _idData = LoadUserIDData();
            GetUserIDs();
            activityArray = _state.activities;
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
        /// Makes sure the device has an account on the server: a missing id is created, an id the
        /// server no longer knows is registered again.
        /// </summary>
        public void GetUserIDs()
        {
            if (_idData == null || string.IsNullOrEmpty(_idData.user_id))
            {
                _idData = new PitayaUserIDData { user_id = NewUserId() };
                SaveUserIDPersistentData();
            }
            if (!_state.players.ContainsKey(_idData.user_id))
            {
                Register(_idData.user_id);
                SaveState();
            }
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
        /// next time.
        /// </summary>
        public void SaveUserIDPersistentData()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, USER_ID_FILE), JSON.Serialize(_idData));
            if (!_state.players.ContainsKey(_idData.user_id))
            {
                Register(_idData.user_id);
                SaveState();
            }
        }

        public string GetInviteID()
        {
            return Me().invite_code;
        }

        public void InitUserDataContext(IUser userParameter, SaveUserSignal saveUserParameter)
        {
            _user = userParameter;
            _saveUser = saveUserParameter;
            GetUserIDs();
            Me();
            SaveState();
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
            Player me = Me();
            me.bucket = _user.ExportToNetwork();
            SaveState();
            Debug.Log("PitayaService: user data written to the bucket of " + me.user_id);
        }

        /// <summary>
        /// Fetches the account's uploaded save; when it is newer than the device's (a higher
        /// saveVer), the user takes it over and saves it locally.
        /// </summary>
        public void ReadFromPlayer()
        {
            Player me = Me();
            JSONNode bucket = me.bucket;
            StartCoroutine(Later(() =>
            {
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
                    Debug.Log("PitayaService: user data restored from the bucket of " + me.user_id);
                }
            }));
        }

        public void syncPlayerData(string userName, string avatar, int totalstars, int levels, int current_level, int level_stars, int level_score, int recieve_heart, int event_levels, string banner, RestfulCallback callback = null, bool netScout = false)
        {
            Player me = Me();
            me.user_name = userName ?? string.Empty;
            me.user_head = avatar.ToInt();
            me.stars = totalstars;
            me.max_level = current_level;
            SaveState();
            Reply(callback, Status(200), netScout);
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
        /// holds it, nothing is bound and ChangeAccount_UGUI offers to switch to that account.
        /// </summary>
        public void PutSocialBindID(SocialData sData)
        {
            Player me = Me();
            Player owner = FindPlayer(p => p.social.ContainsKey(sData.ProviderID) && p.social[sData.ProviderID] == sData.SocialID);
            if (owner != null && owner != me)
            {
                User conflictUser = new User();
                if (owner.bucket != null)
                {
                    conflictUser.UpdateLocal(owner.bucket);
                }
                calmefen.UIManager.OpenUI<ChangeAccount_UGUI>(new GameDataEventArgs.SocialIDConflictArg
                {
                    socialConflictData = new SocialConflictData
                    {
                        conflictUserId = owner.user_id,
                        conflictSocialData = sData,
                        conflictUserData = conflictUser
                    }
                });
                return;
            }

            me.social[sData.ProviderID] = sData.SocialID;
            SaveState();
            if (sData.ProviderID == PROVIDER_GOOGLE_PLAY)
            {
                _idData.google_play_id = sData.SocialID;
            }
            else if (sData.ProviderID == PROVIDER_GAME_CENTER)
            {
                _idData.game_center_id = sData.SocialID;
            }
            SaveUserIDPersistentData();
            Debug.Log("PitayaService: " + sData.ProviderID + " account " + sData.SocialID + " bound to " + me.user_id);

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
        }

        public void getFBBind(string fb_id, RestfulCallback callback = null)
        {
            Player owner = FindPlayer(p => p.social.ContainsKey(PROVIDER_FACEBOOK) && p.social[PROVIDER_FACEBOOK] == fb_id);
            var data = new Dictionary<string, object>();
            if (owner != null)
            {
                data["user_id"] = owner.user_id;
            }
            Reply(callback, Status(200, data));
        }

        /// <summary>
        /// Facebook friends who have an account on the server become friends.
        /// </summary>
        public void syncFBFriendIds(string fbids)
        {
            Player me = Me();
            foreach (string fbid in SplitIds(fbids))
            {
                Player friend = FindPlayer(p => p.social.ContainsKey(PROVIDER_FACEBOOK) && p.social[PROVIDER_FACEBOOK] == fbid);
                if (friend != null && friend != me)
                {
                    MakeFriends(me, friend);
                }
            }
            SaveState();
        }

        #endregion

        #region friends

        public void getFriendIdList(RestfulCallback callback = null)
        {
            Reply(callback, Status(200, new List<string>(Me().friends)));
        }

        public void getPlayersDataList(List<string> userIds, List<System.Object> userField = null, RestfulCallback callback = null)
        {
            var data = new Dictionary<string, object>();
            foreach (string id in userIds)
            {
                Player player = PlayerById(id);
                if (player != null)
                {
                    data[id] = PlayerFields(player, userField);
                }
            }
            Reply(callback, Status(200, data));
        }

        /// <summary>
        /// An unknown code gives status 200 with empty data.
        /// </summary>
        public void getPlayerDatasByCode(RestfulCallback callback, string inviteCode, List<System.Object> dataList = null)
        {
            Player player = FindPlayer(p => p.invite_code == inviteCode);
            Reply(callback, Status(200, player != null ? PlayerFields(player, dataList) : new Dictionary<string, object>()));
        }

        public void searchByCode(string inviteCode, RestfulCallback callback = null)
        {
            getPlayerDatasByCode(callback, inviteCode);
        }

        public void getInviteCode(RestfulCallback callback)
        {
            Reply(callback, Status(200, Me().invite_code));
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
            string myId = Me().user_id;
            int count = CountPlayers(p => p.invited_by == myId);
            Reply(callback, Status(200, count.ToString()));
        }

        /// <summary>
        /// As GetInviteFriendCount, only invites made between the two times (yyyyMMddHHmm).
        /// </summary>
        public void GetInviteFriendCountNew(string startTime, string endTime, RestfulCallback callback = null)
        {
            string myId = Me().user_id;
            int count = CountPlayers(p => p.invited_by == myId
                && string.CompareOrdinal(p.invited_at, startTime) >= 0 && string.CompareOrdinal(p.invited_at, endTime) <= 0);
            Reply(callback, Status(200, count.ToString()));
        }

        /// <summary>
        /// Status 404 for an unknown code, 400 for the player's own code, 405 for a friend already
        /// added. Adding by someone's code counts as being invited by them.
        /// </summary>
        public void addFriendByCode(string inviteCode, bool isReturnList, RestfulCallback callback = null)
        {
            Player me = Me();
            Player friend = FindPlayer(p => p.invite_code == inviteCode);
            if (friend != null && friend != me && !me.friends.Contains(friend.user_id) && string.IsNullOrEmpty(me.invited_by))
            {
                me.invited_by = friend.user_id;
                me.invited_at = DateTime.Now.ToString(INVITE_TIME_FORMAT);
            }
            AddFriend(me, friend, isReturnList, callback);
        }

        public void addFriendById(string friendID, bool isReturnList, RestfulCallback callback = null)
        {
            AddFriend(Me(), PlayerById(friendID), isReturnList, callback);
        }

        public void deleteFriend(string fids, bool isReturnList, RestfulCallback callback = null)
        {
            Player me = Me();
            var deleted = new List<string>();
            foreach (string id in SplitIds(fids))
            {
                if (me.friends.Remove(id))
                {
                    deleted.Add(id);
                    Player friend = PlayerById(id);
                    if (friend != null)
                    {
                        friend.friends.Remove(me.user_id);
                    }
                }
            }
            SaveState();
            var data = new Dictionary<string, object>();
            data["deleted"] = deleted;
            if (isReturnList)
            {
                data["friends"] = new List<string>(me.friends);
            }
            Reply(callback, Status(200, data));
        }

        /// <summary>
        /// Puts an add_friend_mail in the other player's mailbox; deleting it with isAcceptInvite
        /// set, or friendAccept, makes the two friends.
        /// </summary>
        public void friendRequest(string friendID, RestfulCallback callback = null)
        {
            Player friend = PlayerById(friendID);
            if (friend == null)
            {
                Reply(callback, Status(404));
                return;
            }
            friend.mails.Add(NewMail("add_friend_mail", Me()));
            SaveState();
            Reply(callback, Status(200));
        }

        public void friendAccept(string friendID, RestfulCallback callback = null)
        {
            Player friend = PlayerById(friendID);
            if (friend == null)
            {
                Reply(callback, Status(404));
                return;
            }
            MakeFriends(Me(), friend);
            SaveState();
            Reply(callback, Status(200));
        }

        public void inviteShare(SocialType socialType)
        {
            Debug.Log("PitayaService: invite shared via " + socialType + " with code " + Me().invite_code);
        }

        private void AddFriend(Player me, Player friend, bool isReturnList, RestfulCallback callback)
        {
            if (friend == null)
            {
                Reply(callback, Status(404));
                return;
            }
            if (friend == me)
            {
                Reply(callback, Status(400));
                return;
            }
            if (me.friends.Contains(friend.user_id))
            {
                Reply(callback, Status(405));
                return;
            }
            MakeFriends(me, friend);
            SaveState();
            var data = new Dictionary<string, object>();
            data["added"] = new List<string> { friend.user_id };
            if (isReturnList)
            {
                data["friends"] = new List<string>(me.friends);
            }
            Reply(callback, Status(200, data));
        }

        private void MakeFriends(Player a, Player b)
        {
            if (!a.friends.Contains(b.user_id))
            {
                a.friends.Add(b.user_id);
            }
            if (!b.friends.Contains(a.user_id))
            {
                b.friends.Add(a.user_id);
            }
        }

        #endregion

        #region mail

        public void getMailList(RestfulCallback callback = null)
        {
            var list = new List<object>();
            foreach (Mail mail in Me().mails)
            {
                var extra = new Dictionary<string, object>();
                // Only add_friend_mail carries the sender name in base64.
                extra["name"] = mail.type == "add_friend_mail" ? EncodeBase64(mail.name) : mail.name;
                extra["sender_head"] = mail.sender_head;
                var item = new Dictionary<string, object>();
                item["mid"] = mail.mid;
                item["type"] = mail.type;
                item["sender"] = mail.sender;
                item["time"] = mail.time;
                item["opened"] = mail.opened;
                item["extra"] = extra;
                list.Add(item);
            }
            Reply(callback, Status(200, list));
        }

        public void getMailCount(RestfulCallback callback = null)
        {
            Reply(callback, Status(200, Me().mails.Count.ToString()));
        }

        /// <summary>
        /// Sends num mails of the type to each listed player (ids joined by commas); 404 when none
        /// of them exists.
        /// </summary>
        public void sendMail(string sendType, string fids, int num = 1, RestfulCallback callback = null)
        {
            Player me = Me();
            int sent = 0;
            foreach (string id in SplitIds(fids))
            {
                Player receiver = PlayerById(id);
                if (receiver == null)
                {
                    continue;
                }
                for (int i = 0; i < num; i++)
                {
                    receiver.mails.Add(NewMail(sendType, me));
                }
                sent++;
            }
            if (sent > 0)
            {
                SaveState();
            }
            Reply(callback, Status(sent > 0 ? 200 : 404));
        }

        public void recieveMail(string mail_id, RestfulCallback callback = null)
        {
            Mail mail = Me().mails.Find(m => m.mid == mail_id);
            if (mail != null)
            {
                mail.opened = true;
                SaveState();
            }
            Reply(callback, Status(mail != null ? 200 : 404));
        }

        /// <summary>
        /// Deletes the listed mails (ids joined by commas); 404 when none was there. With
        /// isAcceptInvite a deleted add_friend_mail makes its sender a friend.
        /// </summary>
        public void deleteMail(string mail_id, bool isAcceptInvite = true, RestfulCallback callback = null)
        {
            Player me = Me();
            int deleted = 0;
            foreach (string id in SplitIds(mail_id))
            {
                Mail mail = me.mails.Find(m => m.mid == id);
                if (mail == null)
                {
                    continue;
                }
                me.mails.Remove(mail);
                deleted++;
                Player sender = PlayerById(mail.sender);
                if (isAcceptInvite && mail.type == "add_friend_mail" && sender != null && sender != me)
                {
                    MakeFriends(me, sender);
                }
            }
            if (deleted > 0)
            {
                SaveState();
            }
            Reply(callback, Status(deleted > 0 ? 200 : 404));
        }

        private Mail NewMail(string type, Player sender)
        {
            _state.lastMailId++;
            return new Mail
            {
                mid = _state.lastMailId.ToString(),
                type = type,
                sender = sender.user_id,
                name = sender.user_name,
                sender_head = sender.user_head,
                time = UnixSeconds(DateTime.UtcNow)
            };
        }

        #endregion

        #region ranks and progress

        /// <summary>
        /// All accounts of the server ordered by stars, then level, one page of 20 (page 0 first).
        /// The given values update the player's own entry first.
        /// </summary>
        public void getRankList(int page, string cur_name, string cur_avatar, int cur_level, int cur_stars, string banner, RestfulCallback callback = null)
        {
            Player me = Me();
            me.user_name = cur_name ?? me.user_name;
            me.user_head = cur_avatar.ToInt(me.user_head);
            me.max_level = cur_level;
            me.stars = cur_stars;
            me.banner = banner;
            SaveState();

            var players = new List<Player>(_state.players.Values);
            players.Sort((a, b) => a.stars != b.stars ? b.stars.CompareTo(a.stars) : b.max_level.CompareTo(a.max_level));
            var list = new List<object>();
            for (int i = page * RANK_PAGE_SIZE; i < players.Count && i < (page + 1) * RANK_PAGE_SIZE; i++)
            {
                Player player = players[i];
                var item = new Dictionary<string, object>();
                item["rank"] = i + 1;
                item["user_id"] = player.user_id;
                item["name"] = player.user_name;
                item["avatar"] = player.user_head;
                item["level"] = player.max_level;
                item["stars"] = player.stars;
                item["banner"] = player.banner ?? string.Empty;
                list.Add(item);
            }
            Reply(callback, Status(200, list));
        }

        public void getLevelScore(int level, int count = 3, RestfulCallback callback = null)
        {
            Reply(callback, Status(200, LevelRanking(level, count)));
        }

        /// <summary>
        /// The player and their friends with a score on the level, best first, at most rankCount.
        /// </summary>
        public void GetLevelRankList(string rankType, int rankCount, int levelID, int activityID, RestfulCallback callback = null)
        {
            Reply(callback, Status(200, LevelRanking(levelID, rankCount)));
        }

        /// <summary>
        /// The furthest level and the stars of the player and of each friend.
        /// </summary>
        public void GetLevelsProgress(RestfulCallback callback)
        {
            var list = new List<object>();
            foreach (Player player in MeAndFriends())
            {
                var item = new Dictionary<string, object>();
                item["user_id"] = player.user_id;
                item["name"] = EncodeBase64(player.user_name);
                item["head_id"] = player.user_head;
                item["stars"] = player.stars;
                item["max_level"] = player.max_level;
                list.Add(item);
            }
            Reply(callback, Status(200, list));
        }

        private List<object> LevelRanking(int levelID, int count)
        {
            Player me = Me();
            var scores = new List<KeyValuePair<Player, int>>();
            foreach (Player player in MeAndFriends())
            {
                int score = player == me && _user != null ? _user.GetScore(levelID) : ScoreInBucket(player.bucket, levelID);
                if (score > 0)
                {
                    scores.Add(new KeyValuePair<Player, int>(player, score));
                }
            }
            scores.Sort((a, b) => b.Value.CompareTo(a.Value));

            var list = new List<object>();
            for (int i = 0; i < scores.Count && i < count; i++)
            {
                Player player = scores[i].Key;
                var item = new Dictionary<string, object>();
                item["rank"] = i + 1;
                item["score"] = scores[i].Value;
                item["user_id"] = player.user_id;
                item["name"] = EncodeBase64(player.user_name);
                item["avatar"] = player.user_head;
                item["fb_id"] = player.social.ContainsKey(PROVIDER_FACEBOOK) ? player.social[PROVIDER_FACEBOOK] : string.Empty;
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Looks the level up in the uploaded main and event level lists (LevelData entries).
        /// </summary>
        private static int ScoreInBucket(JSONNode bucket, int levelID)
        {
            if (bucket == null)
            {
                return 0;
            }
            var mainLevels = JSON.Deserialize<List<LevelData>>(bucket.GetString(User.MAIN_LEVELS_DATA, "[]"));
            var eventLevels = JSON.Deserialize<Dictionary<int, List<LevelData>>>(bucket.GetString(User.EVENT_LEVELS_DATA, "{}"));
            var levels = new List<LevelData>(mainLevels ?? new List<LevelData>());
            if (eventLevels != null)
            {
                foreach (List<LevelData> eventMap in eventLevels.Values)
                {
                    levels.AddRange(eventMap);
                }
            }
            LevelData found = levels.Find(l => l.levelNum == levelID);
            return found != null ? found.score : 0;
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
            Player me = Me();
            bool isNew = CheckIn(ref me.check_in_day, ref me.check_in_count);
            Reply(callback, Status(200, CheckInData(me.check_in_count, isNew)), netScout);
        }

        public void getCheckIn(RestfulCallback callback = null, bool netScout = true)
        {
            Player me = Me();
            var data = new Dictionary<string, object>();
            data["count"] = me.check_in_count;
            data["today"] = me.check_in_day == Today();
            Reply(callback, Status(200, data), netScout);
        }

        public void eventCheckIn(RestfulCallback callback = null, bool netScout = false)
        {
            Player me = Me();
            bool isNew = CheckIn(ref me.event_check_in_day, ref me.event_check_in_count);
            Reply(callback, Status(200, CheckInData(me.event_check_in_count, isNew)), netScout);
        }

        public void getActivitySwitch(RestfulCallback callback = null, bool netScout = false)
        {
            activityArray = _state.activities;
            Reply(callback, Status(200, _state.activities), netScout);
        }

        public void SyncActivityConfig()
        {
            getActivitySwitch();
        }

        /// <summary>
        /// Refreshes allNotices from the server's notices and, on the next frame, the lists of
        /// those that match this device and player (matchNoticeList) and of those among them that
        /// pop up by themselves (matchNoticePopUp), highest order first.
        /// </summary>
        public void RequestNoticeList()
        {
            JSONArray notices = _state.notices;
            StartCoroutine(Later(() =>
            {
                allNotices.Clear();
                var matched = new List<Notice>();
                foreach (JSONNode item in notices)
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
            }));
        }

        private bool CheckIn(ref string lastDay, ref int count)
        {
            string today = Today();
            if (lastDay == today)
            {
                return false;
            }
            bool continued = lastDay == DateTime.Now.AddDays(-1).ToString(DAY_FORMAT);
            count = continued ? count % LOGIN_BONUS_DAYS + 1 : 1;
            lastDay = today;
            SaveState();
            return true;
        }

        private static Dictionary<string, object> CheckInData(int count, bool isNew)
        {
            var data = new Dictionary<string, object>();
            data["count"] = count;
            data["is_new"] = isNew;
            return data;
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
            Reply(callback, Status(200, ServerTime()), netScout);
        }

        /// <summary>
        /// The reply also resets serverDate (through RespGetServerDate) before the callback runs.
        /// </summary>
        public void getServerDate(RestfulCallback callback = null)
        {
            Reply(json =>
            {
                RespGetServerDate(json);
                if (callback != null)
                {
                    callback(json);
                }
            }, Status(200, ServerTime()));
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

        private static Dictionary<string, object> ServerTime()
        {
            var data = new Dictionary<string, object>();
            data["time"] = (long)(DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;
            return data;
        }

        #endregion

        #region receipts, logs and files

        public void ValidateReceipt(string productID, string transactionID, string receipt, string storeType, RestfulCallback callback = null)
        {
            Debug.Log("PitayaService: receipt for " + productID + " (transaction " + transactionID + ", store '" + storeType + "') refused");
            Reply(callback, Status(PitayaCode.HTTP_STATUE_ReceiptInvalid_405));
        }

        public void SendLogInfo(string category, List<System.Object> info, RestfulCallback callback = null, bool netScout = false)
        {
            Debug.Log("PitayaService log [" + category + "] " + JSON.Serialize(info ?? new List<object>()));
            Reply(callback, Status(200), netScout);
        }

        public void syncEcnomicLaw(EcnomicLawData data, string source, RestfulCallback callback = null)
        {
            Debug.Log("PitayaService currency record [" + source + "] " + JSON.Serialize(data));
            Reply(callback, Status(200));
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
        /// The server has no generic api; every query is answered 404.
        /// </summary>
        public void call_api(string query, RestfulCallback callback = null, List<System.Object> bodyList = null, bool netScout = false)
        {
            Debug.Log("PitayaService: no api " + query);
            Reply(callback, Status(404), netScout);
        }

        #endregion

        #region server data

        private class ServerState
        {
            public Dictionary<string, Player> players = new Dictionary<string, Player>();
            public JSONArray notices = new JSONArray();
            public JSONArray activities = new JSONArray();
            public int lastMailId;
        }

        private class Player
        {
            public string user_id;
            public string invite_code;
            public string invited_by;
            public string invited_at;
            public string user_name = string.Empty;
            public int user_head;
            public int max_level = 1;
            public int stars;
            public string banner;
            public Dictionary<string, string> social = new Dictionary<string, string>();
            public List<string> friends = new List<string>();
            public List<Mail> mails = new List<Mail>();
            public string check_in_day;
            public int check_in_count;
            public string event_check_in_day;
            public int event_check_in_count;
            public JSONNode bucket;
        }

        private class Mail
        {
            public string mid;
            public string type;
            public string sender;
            public string name;
            public int sender_head;
            public int time;
            public bool opened;
        }

        private string StatePath
        {
            get { return Path.Combine(Application.persistentDataPath, SERVER_FILE); }
        }

        private void LoadState()
        {
            _state = null;
            if (File.Exists(StatePath))
            {
                try
                {
                    _state = JSON.Deserialize<ServerState>(File.ReadAllText(StatePath));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PitayaService: server file unreadable, starting empty: " + e.Message);
                }
            }
            if (_state == null)
            {
                _state = new ServerState();
                _state.activities = JSON.Deserialize(DEFAULT_ACTIVITIES).AsCollection();
            }
        }

        private void SaveState()
        {
            File.WriteAllText(StatePath, JSON.Serialize(_state, true));
        }

        private static PitayaUserIDData LoadUserIDData()
        {
            string path = Path.Combine(Application.persistentDataPath, USER_ID_FILE);
            return File.Exists(path) ? JSON.Deserialize<PitayaUserIDData>(File.ReadAllText(path)) : null;
        }

        /// <summary>
        /// The account of this device, with name, head, furthest level and stars taken from the
        /// user first when the user is known.
        /// </summary>
        private Player Me()
        {
            Player me = PlayerById(_idData.user_id) ?? Register(_idData.user_id);
            if (_user != null)
            {
                me.user_name = _user.userName ?? string.Empty;
                me.user_head = _user.head;
                me.max_level = _user.maxWillClearLevelID;
                me.stars = _user.allLevelStarsCount;
            }
            return me;
        }

        private List<Player> MeAndFriends()
        {
            Player me = Me();
            var players = new List<Player> { me };
            foreach (string id in me.friends)
            {
                Player friend = PlayerById(id);
                if (friend != null)
                {
                    players.Add(friend);
                }
            }
            return players;
        }

        private Player Register(string userId)
        {
            var player = new Player { user_id = userId, invite_code = NewInviteCode() };
            _state.players[userId] = player;
            return player;
        }

        private Player PlayerById(string userId)
        {
            Player player;
            return userId != null && _state.players.TryGetValue(userId, out player) ? player : null;
        }

        private Player FindPlayer(Predicate<Player> match)
        {
            foreach (Player player in _state.players.Values)
            {
                if (match(player))
                {
                    return player;
                }
            }
            return null;
        }

        private int CountPlayers(Predicate<Player> match)
        {
            int count = 0;
            foreach (Player player in _state.players.Values)
            {
                if (match(player))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The asked fields of a player, by default name (base64), head and the uploaded main and
        /// event level lists (JSON text). Any other field comes from the uploaded save.
        /// </summary>
        private static Dictionary<string, object> PlayerFields(Player player, List<System.Object> fields)
        {
            if (fields == null)
            {
                fields = new List<object> { "user_name", "user_head", User.MAIN_LEVELS_DATA, User.EVENT_LEVELS_DATA };
            }
            var data = new Dictionary<string, object>();
            foreach (object field in fields)
            {
                string key = field.ToString();
                switch (key)
                {
                    case "user_name":
                        data[key] = EncodeBase64(player.user_name);
                        break;
                    case "user_head":
                        data[key] = player.user_head;
                        break;
                    case User.MAIN_LEVELS_DATA:
                        data[key] = player.bucket != null ? player.bucket.GetString(key, "[]") : "[]";
                        break;
                    case User.EVENT_LEVELS_DATA:
                        data[key] = player.bucket != null ? player.bucket.GetString(key, "{}") : "{}";
                        break;
                    default:
                        if (player.bucket != null && player.bucket.HasKey(key))
                        {
                            data[key] = player.bucket[key];
                        }
                        break;
                }
            }
            return data;
        }

        private string NewUserId()
        {
            string id;
            do
            {
                id = _random.Next(100000000, 1000000000).ToString();
            }
            while (_state.players.ContainsKey(id));
            return id;
        }

        private string NewInviteCode()
        {
            var code = new StringBuilder();
            do
            {
                code.Length = 0;
                for (int i = 0; i < 8; i++)
                {
                    code.Append(INVITE_CODE_CHARS[_random.Next(INVITE_CODE_CHARS.Length)]);
                }
            }
            while (FindPlayer(p => p.invite_code == code.ToString()) != null);
            return code.ToString();
        }

        #endregion

        #region replies

        private static Dictionary<string, object> Status(int status, object data = null)
        {
            var reply = new Dictionary<string, object>();
            reply["status"] = status;
            if (data != null)
            {
                reply["data"] = data;
            }
            return reply;
        }

        /// <summary>
        /// The reply is made now and handed to the callback on the next frame. With netScout the
        /// communication signal reports the request (false) and its answer (true).
        /// </summary>
        private void Reply(RestfulCallback callback, Dictionary<string, object> reply, bool netScout = false)
        {
            string json = JSON.Serialize(reply);
            bool scout = netScout && _serverCommunicationSignal != null;
            if (scout)
            {
                _serverCommunicationSignal.Dispatch(false);
            }
            StartCoroutine(Later(() =>
            {
                if (scout)
                {
                    _serverCommunicationSignal.Dispatch(true);
                }
                if (callback != null)
                {
                    callback(json);
                }
            }));
        }

        private static IEnumerator Later(Action action)
        {
            yield return null;
            action();
        }

        private static string Today()
        {
            return DateTime.Now.ToString(DAY_FORMAT);
        }

        private static int UnixSeconds(DateTime utc)
        {
            return (int)(utc - UNIX_EPOCH).TotalSeconds;
        }

        private static string EncodeBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        private static IEnumerable<string> SplitIds(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                yield break;
            }
            foreach (string id in ids.Split(','))
            {
                if (id.Trim().Length > 0)
                {
                    yield return id.Trim();
                }
            }
        }

        #endregion
    }
}
