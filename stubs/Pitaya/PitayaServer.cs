// Stand-in for the PitayaUnity transport and the Pitaya game server behind it: an in-process server kept in a file under persistentDataPath; replies come as JSON on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace PitayaUnity
{
    /// <summary>
    /// The transport: hands a request (a route, the caller's user id and own fields, and a body
    /// of JSON values) to the server and the server's JSON answer to onReply on a later frame.
    /// </summary>
    public class PitayaClient
    {
        private readonly PitayaServer _server = new PitayaServer();

        public void Request(string route, string userId, Dictionary<string, object> player, List<object> body, Action<string> onReply)
        {
            // The request never leaves the device in this stub. It is answered at once by the
            // in-process PitayaServer, with no connection, latency or transport error. The
            // PitayaUnity client, by contrast, sends requests over a network connection to a
            // remote Pitaya server. Only the reply's delivery is delayed, through
            // PluginCallbacks.Post, to a later frame.
            string reply = _server.Answer(route, userId, JSON.Deserialize(JSON.Serialize(player)) as JSONObject,
                JSON.Deserialize(JSON.Serialize(body ?? new List<object>())).AsCollection());
            PluginCallbacks.Post("[PitayaUnity]", () => onReply(reply));
        }
    }

    /// <summary>
    /// Holds the server's data (players, their friends, mailboxes, check-ins and uploaded saves,
    /// notices and activities) and answers the requests from it. The only player is the one
    /// on this device unless earlier accounts of this device are still in the server file, so
    /// friend lists stay empty until friends are added. Receipts are always refused.
    /// </summary>
    internal class PitayaServer
    {
        private const string SERVER_FILE = "pitaya_server.json";
        private const string PROVIDER_FACEBOOK = "facebook";
        private const string MAIN_LEVELS_DATA = "main_levels_data";
        private const string EVENT_LEVELS_DATA = "event_levels_data";
        private const string DAY_FORMAT = "yyyy-MM-dd";
        private const string INVITE_TIME_FORMAT = "yyyyMMddHHmm";
        private const string INVITE_CODE_CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private const int LOGIN_BONUS_DAYS = 7;
        private const int RANK_PAGE_SIZE = 20;
        private const int RECEIPT_INVALID = 405;
        private const int SOCIAL_ID_TAKEN = 409;
        // A new server runs the daily login bonus (activity 20 of the first kind) and event map 1
        // (activity 10: map id, first and last level, its map pieces).
        private const string DEFAULT_ACTIVITIES = "[{\"id\":20,\"start_time\":\"2020-01-01 00:00:00\",\"end_time\":\"2099-12-31 23:59:59\",\"enabled\":true,\"extra\":\"1\"},"
            + "{\"id\":10,\"start_time\":\"2020-01-01 00:00:00\",\"end_time\":\"2099-12-31 23:59:59\",\"enabled\":true,\"extra\":\"1,10001,10003,eventMap_1\"}]";

        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly System.Random _random = new System.Random();

        private ServerState _state;
        private string _userId;
        private JSONObject _player;
        private JSONArray _body;

        public PitayaServer()
        {
            LoadState();
        }

        /// <summary>
        /// Answers one request; unknown routes get 404.
        /// </summary>
        public string Answer(string route, string userId, JSONObject player, JSONArray body)
        {
            _userId = userId;
            _player = player;
            _body = body;
            switch (route)
            {
                case "user/ids":
                    return JSON.Serialize(UserIDs());
                case "user/bucket":
                    return JSON.Serialize(Status(200, Me().bucket));
                case "user/bucket/write":
                    return JSON.Serialize(WriteToBucket(_body[0]));
                case "user/sync":
                    return JSON.Serialize(syncPlayerData(Text(0), Number(1), Number(2), Number(3)));
                case "social/bind":
                    return JSON.Serialize(PutSocialBindID(Text(0), Text(1)));
                case "facebook/bind":
                    return JSON.Serialize(getFBBind(Text(0)));
                case "facebook/friends":
                    return JSON.Serialize(syncFBFriendIds(Text(0)));
                case "friend/ids":
                    return JSON.Serialize(Status(200, new List<string>(Me().friends)));
                case "player/list":
                    return JSON.Serialize(getPlayersDataList(_body[0].AsCollection(), _body[1].AsCollection()));
                case "player/by_code":
                    return JSON.Serialize(getPlayerDatasByCode(Text(0), _body[1].AsCollection()));
                case "invite/code":
                    return JSON.Serialize(Status(200, Me().invite_code));
                case "invite/count":
                    return JSON.Serialize(_body.Count > 1 ? GetInviteFriendCountNew(Text(0), Text(1)) : GetInviteFriendCount());
                case "friend/add_by_code":
                    return JSON.Serialize(addFriendByCode(Text(0), Flag(1)));
                case "friend/add":
                    return JSON.Serialize(AddFriend(Me(), PlayerById(Text(0)), Flag(1)));
                case "friend/delete":
                    return JSON.Serialize(deleteFriend(Text(0), Flag(1)));
                case "friend/request":
                    return JSON.Serialize(friendRequest(Text(0)));
                case "friend/accept":
                    return JSON.Serialize(friendAccept(Text(0)));
                case "mail/list":
                    return JSON.Serialize(getMailList());
                case "mail/count":
                    return JSON.Serialize(Status(200, Me().mails.Count.ToString()));
                case "mail/send":
                    return JSON.Serialize(sendMail(Text(0), Text(1), Number(2)));
                case "mail/receive":
                    return JSON.Serialize(recieveMail(Text(0)));
                case "mail/delete":
                    return JSON.Serialize(deleteMail(Text(0), Flag(1)));
                case "rank/list":
                    return JSON.Serialize(getRankList(Number(0), Text(1), Number(2), Number(3), Number(4), Text(5)));
                case "rank/level":
                    return JSON.Serialize(Status(200, LevelRanking(Number(0), Number(1))));
                case "rank/progress":
                    return JSON.Serialize(GetLevelsProgress());
                case "checkin":
                    return JSON.Serialize(checkIn());
                case "checkin/get":
                    return JSON.Serialize(getCheckIn());
                case "checkin/event":
                    return JSON.Serialize(eventCheckIn());
                case "activity/list":
                    return JSON.Serialize(Status(200, _state.activities));
                case "notice/list":
                    return JSON.Serialize(Status(200, _state.notices));
                case "time":
                    return JSON.Serialize(Status(200, ServerTime()));
                case "receipt/validate":
                    return JSON.Serialize(ValidateReceipt(Text(0), Text(1), Text(3)));
                case "log":
                    return JSON.Serialize(SendLogInfo(Text(0), _body[1]));
                case "log/currency":
                    return JSON.Serialize(syncEcnomicLaw(_body[1], Text(0)));
                default:
                    Debug.Log("Pitaya server: no api " + route);
                    return JSON.Serialize(Status(404));
            }
        }

        #region account

        /// <summary>
        /// A request without a user id creates an account; an id the server no longer knows is
        /// registered again. The reply names the account and its invite code.
        /// </summary>
        private Dictionary<string, object> UserIDs()
        {
            if (string.IsNullOrEmpty(_userId))
            {
                _userId = NewUserId();
            }
            Player me = Me();
            SaveState();
            var data = new Dictionary<string, object>();
            data["user_id"] = me.user_id;
            data["invite_code"] = me.invite_code;
            return Status(200, data);
        }

        /// <summary>
        /// The uploaded save becomes the account's.
        /// </summary>
        private Dictionary<string, object> WriteToBucket(JSONNode bucket)
        {
            Me().bucket = bucket;
            SaveState();
            return Status(200);
        }

        private Dictionary<string, object> syncPlayerData(string userName, int avatar, int totalstars, int current_level)
        {
            Player me = Me();
            me.user_name = userName ?? string.Empty;
            me.user_head = avatar;
            me.stars = totalstars;
            me.max_level = current_level;
            SaveState();
            return Status(200);
        }

        #endregion

        #region social accounts

        /// <summary>
        /// Binds the platform account to the caller's account. When another account already
        /// holds it, nothing is bound and the reply (409) names that account and its save.
        /// </summary>
        private Dictionary<string, object> PutSocialBindID(string provider, string socialId)
        {
            Player me = Me();
            Player owner = FindPlayer(p => p.social.ContainsKey(provider) && p.social[provider] == socialId);
            if (owner != null && owner != me)
            {
                var data = new Dictionary<string, object>();
                data["user_id"] = owner.user_id;
                data["bucket"] = owner.bucket;
                return Status(SOCIAL_ID_TAKEN, data);
            }

            me.social[provider] = socialId;
            SaveState();
            return Status(200);
        }

        private Dictionary<string, object> getFBBind(string fb_id)
        {
            Player owner = FindPlayer(p => p.social.ContainsKey(PROVIDER_FACEBOOK) && p.social[PROVIDER_FACEBOOK] == fb_id);
            var data = new Dictionary<string, object>();
            if (owner != null)
            {
                data["user_id"] = owner.user_id;
            }
            return Status(200, data);
        }

        /// <summary>
        /// Facebook friends who have an account on the server become friends.
        /// </summary>
        private Dictionary<string, object> syncFBFriendIds(string fbids)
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
            return Status(200);
        }

        #endregion

        #region friends

        private Dictionary<string, object> getPlayersDataList(JSONArray userIds, JSONArray userField)
        {
            var data = new Dictionary<string, object>();
            foreach (JSONNode userId in userIds)
            {
                string id = userId.AsString();
                Player player = PlayerById(id);
                if (player != null)
                {
                    data[id] = PlayerFields(player, userField);
                }
            }
            return Status(200, data);
        }

        /// <summary>
        /// An unknown code gives status 200 with empty data.
        /// </summary>
        private Dictionary<string, object> getPlayerDatasByCode(string inviteCode, JSONArray dataList)
        {
            Player player = FindPlayer(p => p.invite_code == inviteCode);
            return Status(200, player != null ? PlayerFields(player, dataList) : new Dictionary<string, object>());
        }

        /// <summary>
        /// Counts the accounts that added this player by invite code; data is the count as text.
        /// </summary>
        private Dictionary<string, object> GetInviteFriendCount()
        {
            string myId = Me().user_id;
            int count = CountPlayers(p => p.invited_by == myId);
            return Status(200, count.ToString());
        }

        /// <summary>
        /// As GetInviteFriendCount, only invites made between the two times (yyyyMMddHHmm).
        /// </summary>
        private Dictionary<string, object> GetInviteFriendCountNew(string startTime, string endTime)
        {
            string myId = Me().user_id;
            int count = CountPlayers(p => p.invited_by == myId
                && string.CompareOrdinal(p.invited_at, startTime) >= 0 && string.CompareOrdinal(p.invited_at, endTime) <= 0);
            return Status(200, count.ToString());
        }

        /// <summary>
        /// Status 404 for an unknown code, 400 for the player's own code, 405 for a friend already
        /// added. Adding by someone's code counts as being invited by them.
        /// </summary>
        private Dictionary<string, object> addFriendByCode(string inviteCode, bool isReturnList)
        {
            Player me = Me();
            Player friend = FindPlayer(p => p.invite_code == inviteCode);
            if (friend != null && friend != me && !me.friends.Contains(friend.user_id) && string.IsNullOrEmpty(me.invited_by))
            {
                me.invited_by = friend.user_id;
                me.invited_at = DateTime.Now.ToString(INVITE_TIME_FORMAT);
            }
            return AddFriend(me, friend, isReturnList);
        }

        private Dictionary<string, object> deleteFriend(string fids, bool isReturnList)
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
            return Status(200, data);
        }

        /// <summary>
        /// Puts an add_friend_mail in the other player's mailbox; deleting it with isAcceptInvite
        /// set, or friendAccept, makes the two friends.
        /// </summary>
        private Dictionary<string, object> friendRequest(string friendID)
        {
            Player friend = PlayerById(friendID);
            if (friend == null)
            {
                return Status(404);
            }
            friend.mails.Add(NewMail("add_friend_mail", Me()));
            SaveState();
            return Status(200);
        }

        private Dictionary<string, object> friendAccept(string friendID)
        {
            Player friend = PlayerById(friendID);
            if (friend == null)
            {
                return Status(404);
            }
            MakeFriends(Me(), friend);
            SaveState();
            return Status(200);
        }

        private Dictionary<string, object> AddFriend(Player me, Player friend, bool isReturnList)
        {
            if (friend == null)
            {
                return Status(404);
            }
            if (friend == me)
            {
                return Status(400);
            }
            if (me.friends.Contains(friend.user_id))
            {
                return Status(405);
            }
            MakeFriends(me, friend);
            SaveState();
            var data = new Dictionary<string, object>();
            data["added"] = new List<string> { friend.user_id };
            if (isReturnList)
            {
                data["friends"] = new List<string>(me.friends);
            }
            return Status(200, data);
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

        private Dictionary<string, object> getMailList()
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
                if (!string.IsNullOrEmpty(mail.local_mid))
                {
                    item["local_mid"] = mail.local_mid;
                }
                item["extra"] = extra;
                list.Add(item);
            }
            return Status(200, list);
        }

        /// <summary>
        /// Sends num mails of the type to each listed player (ids joined by commas); 404 when none
        /// of them exists.
        /// </summary>
        private Dictionary<string, object> sendMail(string sendType, string fids, int num)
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
            return Status(sent > 0 ? 200 : 404);
        }

        private Dictionary<string, object> recieveMail(string mail_id)
        {
            Mail mail = Me().mails.Find(m => m.mid == mail_id);
            if (mail != null)
            {
                mail.opened = true;
                SaveState();
            }
            return Status(mail != null ? 200 : 404);
        }

        /// <summary>
        /// Deletes the listed mails (ids joined by commas); 404 when none was there. With
        /// isAcceptInvite a deleted add_friend_mail makes its sender a friend.
        /// </summary>
        private Dictionary<string, object> deleteMail(string mail_id, bool isAcceptInvite)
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
            return Status(deleted > 0 ? 200 : 404);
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
        private Dictionary<string, object> getRankList(int page, string cur_name, int cur_avatar, int cur_level, int cur_stars, string banner)
        {
            Player me = Me();
            me.user_name = cur_name ?? me.user_name;
            me.user_head = cur_avatar;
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
            return Status(200, list);
        }

        /// <summary>
        /// The furthest level and the stars of the player and of each friend.
        /// </summary>
        private Dictionary<string, object> GetLevelsProgress()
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
            return Status(200, list);
        }

        /// <summary>
        /// The player and their friends with a score on the level, best first, at most count; the
        /// player's own score is the one sent, else the one in the uploaded save.
        /// </summary>
        private List<object> LevelRanking(int levelID, int count)
        {
            Player me = Me();
            var scores = new List<KeyValuePair<Player, int>>();
            foreach (Player player in MeAndFriends())
            {
                int score = player == me && _body.Count > 2 ? Number(2) : ScoreInBucket(player.bucket, levelID);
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
        /// Looks the level up in the uploaded main and event level lists.
        /// </summary>
        private static int ScoreInBucket(JSONNode bucket, int levelID)
        {
            if (bucket == null)
            {
                return 0;
            }
            var mainLevels = JSON.Deserialize<List<LevelScore>>(bucket.GetString(MAIN_LEVELS_DATA, "[]"));
            var eventLevels = JSON.Deserialize<Dictionary<int, List<LevelScore>>>(bucket.GetString(EVENT_LEVELS_DATA, "{}"));
            var levels = new List<LevelScore>(mainLevels ?? new List<LevelScore>());
            if (eventLevels != null)
            {
                foreach (List<LevelScore> eventMap in eventLevels.Values)
                {
                    levels.AddRange(eventMap);
                }
            }
            LevelScore found = levels.Find(l => l.levelNum == levelID);
            return found != null ? found.score : 0;
        }

        #endregion

        #region check-ins

        private Dictionary<string, object> checkIn()
        {
            Player me = Me();
            bool isNew = CheckIn(ref me.check_in_day, ref me.check_in_count);
            return Status(200, CheckInData(me.check_in_count, isNew));
        }

        private Dictionary<string, object> getCheckIn()
        {
            Player me = Me();
            var data = new Dictionary<string, object>();
            data["count"] = me.check_in_count;
            data["today"] = me.check_in_day == Today();
            return Status(200, data);
        }

        private Dictionary<string, object> eventCheckIn()
        {
            Player me = Me();
            bool isNew = CheckIn(ref me.event_check_in_day, ref me.event_check_in_count);
            return Status(200, CheckInData(me.event_check_in_count, isNew));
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

        #endregion

        #region time, receipts and logs

        private static Dictionary<string, object> ServerTime()
        {
            var data = new Dictionary<string, object>();
            data["time"] = (long)(DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;
            return data;
        }

        /// <summary>
        /// Receipts are always refused (405, receipt invalid).
        /// </summary>
        private Dictionary<string, object> ValidateReceipt(string productID, string transactionID, string storeType)
        {
            Debug.Log("Pitaya server: receipt for " + productID + " (transaction " + transactionID + ", store '" + storeType + "') refused");
            return Status(RECEIPT_INVALID);
        }

        private Dictionary<string, object> SendLogInfo(string category, JSONNode info)
        {
            Debug.Log("Pitaya server log [" + category + "] " + JSON.Serialize(info));
            return Status(200);
        }

        private Dictionary<string, object> syncEcnomicLaw(JSONNode data, string source)
        {
            Debug.Log("Pitaya server currency record [" + source + "] " + JSON.Serialize(data));
            return Status(200);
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
            public string local_mid;
        }

        private class LevelScore
        {
            public int levelNum;
            public int score;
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
                    Debug.LogWarning("Pitaya server: server file unreadable, starting empty: " + e.Message);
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

        /// <summary>
        /// The caller's account, with name, head, furthest level and stars taken from the fields
        /// the caller sent, when it sent them.
        /// </summary>
        private Player Me()
        {
            Player me = PlayerById(_userId) ?? Register(_userId);
            if (_player != null)
            {
                me.user_name = _player.GetString("user_name", string.Empty);
                me.user_head = _player.GetInt("user_head");
                me.max_level = _player.GetInt("max_level");
                me.stars = _player.GetInt("stars");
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
        /// The asked fields of a player: name (base64), head, the uploaded main and event level lists
        /// (JSON text). Any other field comes from the uploaded save.
        /// </summary>
        private static Dictionary<string, object> PlayerFields(Player player, JSONArray fields)
        {
            var data = new Dictionary<string, object>();
            foreach (JSONNode field in fields)
            {
                string key = field.AsString();
                switch (key)
                {
                    case "user_name":
                        data[key] = EncodeBase64(player.user_name);
                        break;
                    case "user_head":
                        data[key] = player.user_head;
                        break;
                    case MAIN_LEVELS_DATA:
                        data[key] = player.bucket != null ? player.bucket.GetString(key, "[]") : "[]";
                        break;
                    case EVENT_LEVELS_DATA:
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

        private string Text(int index)
        {
            return _body[index].AsString();
        }

        private int Number(int index)
        {
            return _body[index].AsInt();
        }

        private bool Flag(int index)
        {
            return _body[index].AsString() == "true";
        }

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
