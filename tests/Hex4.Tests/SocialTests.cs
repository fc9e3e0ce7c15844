/*
 * Drives friends, hearts, sign-in, options, news, life-cycle signals, tracking and save migration
 * from a running game, mostly through recorded button clicks. BootToMap can write ServerFile and
 * the local player's user id into the data path before the host starts, then goes to the home map
 * with the terms and first-visit flags cleared. Tests check the user model, the views, files in
 * the data path, and the server's file as read by Server(). The tracking test runs its own
 * HttpListener, collects the posts under a lock, and decrypts the log batch with Decrypt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using calmefen.Base;
using Facebook.Unity;
using Hex4Example;
using Pitaya.Services;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    /// <summary>
    /// Friends, sign-in, options, notifications, tracking, saving and the app's life cycle, driven
    /// from the home map as the player would.
    /// </summary>
    public class SocialTests
    {
        /// <summary>
        /// Three players: 100000001 is the local player, whose id BootToMap writes to
        /// pitayaUserIDData, and is a friend of 100000002. Player 100000003 is not a friend; the
        /// invite-code test adds it by its code and the account-switch test finds it through its
        /// google_play id. The main_levels_data values are JSON text inside JSON, hence the doubled
        /// escapes. The news test expects the two notices in the order they are listed here.
        /// </summary>
        const string ServerFile = "{\"players\":{"
            + "\"100000001\":{\"user_id\":\"100000001\",\"invite_code\":\"MEPLAYER\",\"user_name\":\"Player\",\"friends\":[\"100000002\"]},"
            + "\"100000002\":{\"user_id\":\"100000002\",\"invite_code\":\"MIKA2345\",\"user_name\":\"Mika\",\"user_head\":3,\"friends\":[\"100000001\"],"
            + "\"bucket\":{\"main_levels_data\":\"[{\\\"levelNum\\\":1,\\\"score\\\":1200,\\\"star\\\":2}]\"}},"
            + "\"100000003\":{\"user_id\":\"100000003\",\"invite_code\":\"REN23456\",\"user_name\":\"Ren\",\"social\":{\"google_play\":\"local-player\"},"
            + "\"bucket\":{\"levelScores\":[0,3000,2500],\"levelStars\":[0,3,3],\"main_levels_data\":\"[{\\\"levelNum\\\":1,\\\"score\\\":3000,\\\"star\\\":3}]\"}}"
            + "},\"notices\":["
            + "{\"id\":1,\"order\":2,\"title\":\"Spring festival\",\"content\":\"Sweets for all.\"},"
            + "{\"id\":2,\"order\":1,\"title\":\"Maintenance\",\"content\":\"The server rests on Monday.\"}"
            + "]}";

        [Fact]
        public void FriendViewListsTheServersFriendsAndAddsOneByInviteCode()
        {
            BootToMap(true);
            GameSession.Click("MapScreenView_UGUI.OnClickFriendBt");
            Host.Wait(0.5f);
            FriendView_UGUI view = UIManager.GetUIComponent<FriendView_UGUI>();
            // Only Mika is listed, since Ren is not in the local player's friends.
            Assert.Equal(new[] { "Mika" }, FriendNames());
            // The 2 stars come from Mika's main_levels_data entry for level 1.
            Assert.Equal(2, ModelInstance.Instance.pitayaService.allFriends[0].stars);

            // The text is set on the input field directly; the search click then reads it.
            view.inputInviteCode.text = "REN23456";
            GameSession.Click("FriendView_UGUI.OnClickSearch");
            Host.Wait(0.5f);
            Assert.Equal("Ren", view.textSearchName.text);
            GameSession.Click("FriendView_UGUI.OnClickAddFriend");
            Host.Wait(0.5f);

            Assert.Equal(new[] { "Mika", "Ren" }, FriendNames());
            Assert.Equal(new[] { "Mika", "Ren" }, view.GetComponentsInChildren<FriendViewItem_UGUI>().Select(i => i.textName.text));
            // The friendship is written on both sides: Ren's friend list now holds the local
            // player.
            Assert.Contains("100000001", Server()["players"]["100000003"].GetCollection("friends", null).Select(f => f.AsString()));
            // Adding by someone's code counts as being invited by them.
            Assert.Equal("100000003", Server()["players"]["100000001"].GetString("invited_by", null));
        }

        [Fact]
        public void HeartsAreGivenFromTheFriendListAndAskedFromTheHeartShop()
        {
            BootToMap(true);
            GameSession.Click("MapScreenView_UGUI.OnClickFriendBt");
            Host.Wait(0.5f);
            // The only row is Mika's, so the heart goes to player 100000002.
            GameSession.Click("FriendViewItem_UGUI.OnClickGiveHeart");
            Host.Wait(0.5f);
            Assert.False(UIManager.GetUIComponent<FriendView_UGUI>().GetComponentInChildren<FriendViewItem_UGUI>().buttonGiveHeart.interactable);
            // The whole friend point balance equals one gift's points, so the player had none
            // before.
            Assert.Equal(ModelInstance.Instance.settings.sendHeartFriendPoint, ModelInstance.Instance.user.friendPoint);

            UIManager.CloseUI<FriendView_UGUI>();
            UIManager.OpenUI<FriendAskHeartView_UGUI>();
            Host.Wait(0.5f);
            FriendAskHeartViewItem_UGUI row = UIManager.GetUIComponent<FriendAskHeartView_UGUI>().GetComponentInChildren<FriendAskHeartViewItem_UGUI>();
            row.askHeart.isOn = true;
            GameSession.Click("FriendAskHeartViewItem_UGUI.OnAskHeartSelect");
            GameSession.Click("FriendAskHeartView_UGUI.OnClickAskHeart");
            Host.Wait(0.5f);

            // Mika's mails hold the given heart first, then the heart request.
            Assert.Equal(new[] { "heart", "ask_heart" }, Server()["players"]["100000002"].GetCollection("mails", null).Select(m => m.GetString("type", null)));
            // The request leaves a cooldown entry keyed by Mika's id.
            Assert.True(ModelInstance.Instance.user.friend_request_cd.ContainsKey("100000002"));
        }

        [Fact]
        public void FacebookSignInFromTheOptionsShowsTheLocalPlayer()
        {
            // No server file is seeded, so sign-in runs with the local player alone.
            BootToMap(false);
            OpenOptions();
            GameSession.Click("OptionView_UGUI.OnClickFacebook");
            Host.Wait(1f);

            Assert.Equal(FacebookState.LoggedIn, FacebookService.Instance.state);
            Assert.Equal("Player", FacebookService.Instance.userName);
            Assert.Equal("Player", UIManager.GetUIComponent<OptionView_UGUI>().facebookName.text);
        }

        /// <summary>
        /// A silent Facebook login that failed at start is tried again a minute later.
        /// </summary>
        [Fact]
        public void ASilentFacebookLoginThatFailedAtStartIsRetried()
        {
            BootToMap(false);
            OpenOptions();
            GameSession.Click("OptionView_UGUI.OnClickFacebook");
            Host.Wait(1f);
            // A new process: the SDK is not set up and its session is gone, the saved data says
            // logged in.
            FB.LogOut();
            // The static property is set through reflection with a null target, the way static
            // members are set.
            typeof(FB).GetProperty("IsInitialized").SetValue(null, false);

            Restart(false);
            ToHomeMap();
            Assert.False(FB.IsLoggedIn);
            // Waiting 61 seconds passes the minute before the retry.
            Host.Wait(61f);
            Assert.True(FB.IsLoggedIn);
        }

        [Fact]
        public void MusicAndSoundSwitchedOffStayOffAfterARestart()
        {
            BootToMap(false);
            OpenOptions();
            GameSession.Click("OptionView_UGUI.OnClickMusic");
            GameSession.Click("OptionView_UGUI.OnClickSound");
            Host.Wait(0.5f);
            // Turning music off leaves no stream playing.
            Assert.Equal(MusicStreamId.Null, ModelInstance.Instance.audioService.GetCurrentMusicStreamID());

            Restart(false);
            IUser user = ModelInstance.Instance.user;
            Assert.False(user.isBgmOn);
            Assert.False(user.isSeOn);
            // The stored default is true, so reading false proves the off state was written.
            Assert.False(DataSave.ReadBool("is_bgm_on", true));
            GameSession.Click("IntroView_UGUI.OnClickStart");
            // Waits up to 5 seconds for the map after the intro's start button.
            GameSession.WaitFor(() => UIManager.GetUIComponent<MapScreenView_UGUI>() != null, 5f);
            // The map asks for its music, which stays off.
            Assert.Equal(MusicStreamId.Null, ModelInstance.Instance.audioService.GetCurrentMusicStreamID());
            OpenOptions();
            Assert.True(UIManager.GetUIComponent<OptionView_UGUI>().MusicBtn_OFF.gameObject.activeSelf);
        }

        [Fact]
        public void RenameReachesTheSaveTheServerAndTheMapsProgress()
        {
            BootToMap(true);
            OpenOptions();
            GameSession.Click("OptionView_UGUI.OnClickName");
            Host.Wait(0.5f);
            OptionView_UGUI view = UIManager.GetUIComponent<OptionView_UGUI>();
            // The surrounding spaces are trimmed: " Kiki " is stored as "Kiki".
            view.changeNameInput.text = " Kiki ";
            GameSession.Click("OptionView_UGUI.OnClickChange");
            Host.Wait(0.5f);

            IUser user = ModelInstance.Instance.user;
            Assert.Equal("Kiki", user.userName);
            Assert.Equal("Kiki", view.textUserName.text);
            Assert.Equal("Kiki", Server()["players"]["100000001"].GetString("user_name", null));
            // Single requires exactly one progress entry for the player's id across all levels,
            // and that entry takes the new name.
            Assert.Equal("Kiki", user.mainLevelsProgress.Values.SelectMany(p => p.Values).Single(p => p.userID == "100000001").name);

            GameSession.Click("OptionView_UGUI.OnClickCopyId");
            // Copying the id puts the invite code on the clipboard, not the user id.
            Assert.Equal("MEPLAYER", GUIUtility.systemCopyBuffer);
        }

        [Fact]
        public void GooglePlayAccountOfAnotherPlayerOffersToSwitchToIt()
        {
            BootToMap(true);
            OpenOptions();
            GameSession.Click("OptionView_UGUI.OnClickGooglePlay");
            Host.Wait(0.5f);
            // The local Google Play id belongs to player 100000003, so a switch is offered.
            Assert.NotNull(UIManager.GetUIComponent<ChangeAccount_UGUI>());

            GameSession.Click("ChangeAccount_UGUI.OnClickBtn");
            Host.Wait(0.5f);

            Assert.Equal("100000003", PitayaService.Instance.GetPitayaUserIDData().user_id);
            Assert.Equal("local-player", PitayaService.Instance.GetPitayaUserIDData().google_play_id);
            // The level 1 score of 3000 comes from Ren's saved bucket.
            Assert.Equal(3000, ModelInstance.Instance.user.GetScore(1));
            // The saved user id file now names the player switched to.
            Assert.Contains("100000003", File.ReadAllText(Path.Combine(GameSession.DataPath, "pitayaUserIDData")));
        }

        [Fact]
        public void GoingToTheBackgroundWithEnergySpentSchedulesTheEnergyFullNotification()
        {
            BootToMap(false);
            // What starting two levels spends.
            ModelInstance.Instance.user.energy -= 2;
            bool background = false;
            bool awake = false;
            // The listeners are added to the signals bound in the first context, the same
            // instances the game dispatches.
            var binder = ((CrossContext)Context.firstContext).injectionBinder;
            binder.GetInstance<GoToBackgroundSignal>().AddListener(() => background = true);
            binder.GetInstance<AwakeFromBackgroundSignal>().AddListener(() => awake = true);

            // Pausing with energy below full schedules local notification 1 and sends the
            // go-to-background signal.
            Engine.SendMessageToAll("OnApplicationPause", true);
            Assert.Contains(Logged, l => l.StartsWith("LocalNotification 1: '") && l.Contains("scheduled"));
            Assert.True(background);
            Assert.Equal(LifeCycleService.State.Background, binder.GetInstance<ILifeCycleService>().state);

            // Resuming cancels that notification and sends the awake signal.
            Engine.SendMessageToAll("OnApplicationPause", false);
            Assert.Contains("LocalNotification 1: cancelled", Logged);
            Assert.True(awake);
        }

        [Fact]
        public void MatchEndRunsTheTrackingCommandsBeforeTheGameEnds()
        {
            BootToMap(false);
            var binder = ((CrossContext)Context.firstContext).injectionBinder;
            var order = new List<string>();
            binder.GetInstance<TrackSignal>().AddListener(id => order.Add("track " + id));
            binder.GetInstance<GameEndedSignal>().AddListener(() => order.Add("ended " + binder.GetInstance<IRoundStats>().result));
            // The log is cleared so that the later check sees only what these dispatches log.
            Logged.Clear();

            // As a level's end and its tutorial and boost steps dispatch them.
            binder.GetInstance<TrackFunnelSignal>().Dispatch(1, "tutorial_step");
            binder.GetInstance<TrackBoostSignalCrossContex>().Dispatch(new TrackBoosts.TrackBoostData { action_made = "used", boost_name = "hammer" });
            binder.GetInstance<HandleMatchEndSignal>().Dispatch(RoundStats.Result.Won);

            // Exactly two entries: the funnel and boost dispatches add nothing to TrackSignal, and
            // EndOfRound is tracked before the game-ended signal.
            Assert.Equal(new[] { "track " + TrackingCallId.EndOfRound, "ended " + RoundStats.Result.Won }, order);
            Assert.DoesNotContain(Logged, l => l.Contains("Exception"));
        }

        [Fact]
        public void AfterAWinTheVictoryViewListsTheLevelsRankingOfThePlayerAndFriendsByScore()
        {
            BootToMap(true);
            GameMediator_UGUI game = EnterLevel(1);
            // The tutorial's move first, the only one it lets through.
            Drag(game, 29, 36);
            // Level 1 gives 20 moves, so this can play the rest of the level.
            PlayBestMoves(game, 20);
            GameSession.WaitFor(() => UIManager.GetUIComponent<VictoryView_UGUI>(false) != null, 15f);
            Host.Wait(0.5f);

            VictoryViewRankListItem_UGUI[] rows = UIManager.GetUIComponent<VictoryView_UGUI>().GetComponentsInChildren<VictoryViewRankListItem_UGUI>();
            // Rows are sorted by score, so the player's winning score must be above Mika's 1200;
            // Ren is not a friend and is not listed.
            Assert.Equal(new[] { "Player", "Mika" }, rows.Select(r => r.textName.text));
            Assert.Equal(new[] { game.score.amount.ToString(), "1200" }, rows.Select(r => r.textScore.text));
        }

        [Fact]
        public void NewsListsTheServersNoticesAndARowOpensItsDetail()
        {
            BootToMap(true);
            GameSession.Click("MapScreenView_UGUI.OnClickMenuBt");
            Host.Wait(0.5f);
            GameSession.Click("GameMenuView_UGUI.OnClickNewsBt");
            Host.Wait(0.5f);
            ListView list = UIManager.GetUIComponent<NoticeView_UGUI>().listView;
            // Each row's title is read from the first Text component under it.
            Assert.Equal(new[] { "Spring festival", "Maintenance" }, Enumerable.Range(0, list.Count).Select(i => list.GetItem(i).GetComponentInChildren<Text>().text));

            // Row 1 is the Maintenance notice.
            list.GetItem(1).GetComponent<Button>().onClick.Invoke();
            Host.Wait(0.5f);
            Assert.Equal("The server rests on Monday.", UIManager.GetUIComponent<NoticeDetailView_UGUI>().textContent.text);
        }

        [Fact]
        public void AGiftHeadChosenInTheHeadSelectionStaysThePlayersHeadAfterARestart()
        {
            BootToMap(false);
            // Reward 5 of reward_config: head icon 2.
            EventManager.InvokeEvent(new GameDataEventArgs.RewardHandleArg { rewardInfo = RewardConfig.GetRewardInfoByID(5) });
            OpenOptions();
            GameSession.Click("OptionView_UGUI.OnClickSelectHead");
            Host.Wait(0.5f);
            // The default head 0 plus head 2 from the reward.
            Assert.Equal(new[] { 0, 2 }, UIManager.GetUIComponent<SelectHead_UGUI>().GetComponentsInChildren<HeadItem>().Select(h => h.headID));

            GameSession.Click("HeadItem#2.onClick");
            GameSession.Click("SelectHead_UGUI.OnClickOK");
            Host.Wait(0.5f);
            Assert.Equal(2, ModelInstance.Instance.user.head);

            Restart(false);
            // The chosen head is loaded again after the restart.
            Assert.Equal(2, ModelInstance.Instance.user.head);
        }

        [Fact]
        public void TrackingEventsArePostedEncryptedToTheServerTheSettingNames()
        {
            var posts = new List<string>();
            var listener = new HttpListener();
            // The port is probed before Setup, so serverAddress can name it.
            int port = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Answer arms the next BeginGetContext before it handles the current request, so later
            // posts are still received. After Close, EndGetContext throws and the chain stops.
            listener.BeginGetContext(Answer, null);
            void Answer(IAsyncResult result)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.EndGetContext(result);
                    listener.BeginGetContext(Answer, null);
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Answer runs on pool threads, so every access to posts takes this lock.
                lock (posts)
                {
                    posts.Add(context.Request.Url.AbsolutePath + " " + body);
                }
                // Every post gets a code 200 reply that carries the current Unix time.
                byte[] reply = Encoding.UTF8.GetBytes("{\"code\":200,\"data\":{\"timestamp\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            try
            {
                Setup();
                // Set after Setup and before Host.Start, so the first requests go to this
                // listener.
                Engine.serverAddress = "http://127.0.0.1:" + port;
                Host.Start();
                WaitWhileRequestsTravel(() => Posts(posts).Any(p => p.StartsWith("/v2/time")));
                Host.Wait(0.5f);

                // What HandleWinHelper reports when a main level is cleared for the first time.
                EvleRix.Data.PitayaData.SetLevel(3);
                // Losing focus is followed by the /v2/log post that the next line waits for.
                Engine.SendMessageToAll("OnApplicationFocus", false);
                WaitWhileRequestsTravel(() => Posts(posts).Any(p => p.StartsWith("/v2/log")));

                // Each entry is the path, a space, then the body, so the body is cut after the
                // prefix.
                JSONNode sent = JSON.Deserialize(Posts(posts).First(p => p.StartsWith("/v2/log")).Substring("/v2/log ".Length));
                Assert.Equal("YOUR_EVLERIX_APP_KEY", sent.GetString("app_key", null));
                // The encrypt field is Base64 of the XXTEA-encrypted batch; the app secret is the
                // key.
                JSONNode batch = JSON.Deserialize(Decrypt(sent.GetString("encrypt", null), "YOUR_EVLERIX_APP_SECRET"));
                JSONNode level = batch.GetCollection("events", null).First(e => e.GetString("tag", null) == "level");
                Assert.Equal(3, level["log"].GetInt("level", 0));
                // The channel is sent as the string "3", while the level is sent as a number.
                Assert.Equal("3", level["log"].GetString("channel", null));
            }
            finally
            {
                // Closing the listener in finally stops the Answer chain even when an assert
                // fails.
                listener.Close();
            }
        }

        [Fact]
        public void SaveOfThePreviousFormatLoadsThroughTheMigration()
        {
            Setup();
            // This service writes the save with format version 3.
            OldUserDataService old = new GameObject("old").AddComponent<OldUserDataService>();
            Host.Wait(Host.FrameTime);
            old.WriteToDisk(JSON.Deserialize("{\"levelScores\":[0,10,20,30,40,50,60],\"levelStars\":[0,1,2,3,1,2,3],\"userName\":\"Old\"}"));

            // The restart loads that file with the current service, which migrates it.
            Restart(false);

            IUser user = ModelInstance.Instance.user;
            Assert.Equal("Old", user.userName);
            // Migration 4 makes room for the first jigsaw level at 5.
            Assert.Equal(new[] { 0, 10, 20, 30, 40, 0, 50, 60 }, user.levelScores);
            // The stars get the same empty slot at index 5.
            Assert.Equal(new[] { 0, 1, 2, 3, 1, 0, 2, 3 }, user.levelStars);
            // Saving again writes the file with the current format version, 4.
            ModelInstance.Instance.saveUser.Dispatch(true);
            Host.Wait(0.5f);
            Assert.StartsWith("{\"format_version\":4}", File.ReadAllText(Path.Combine(GameSession.DataPath, "userData")));
        }

        /// <summary>
        /// Only the format version is changed, so the file is written the way the current service
        /// writes it.
        /// </summary>
        class OldUserDataService : UserDataService
        {
            protected override int formatVersion
            {
                get { return 3; }
            }
        }

        void BootToMap(bool seedServer)
        {
            Setup();
            if (seedServer)
            {
                // The server file and the user id file must exist before Host.Start, which reads
                // them.
                File.WriteAllText(Path.Combine(GameSession.DataPath, "pitaya_server.json"), ServerFile);
                File.WriteAllText(Path.Combine(GameSession.DataPath, "pitayaUserIDData"), "{\"user_id\":\"100000001\"}");
            }
            Capture();
            Host.Start();
            WaitForTitle();
            ToHomeMap(() =>
            {
                // Clearing these flags keeps the terms and first-visit screens out of the way to
                // the map.
                ModelInstance.Instance.user.isShowTerms = false;
                ModelInstance.Instance.user.isFirstVisit = false;
            });
        }

        static IEnumerable<string> FriendNames()
        {
            return ModelInstance.Instance.pitayaService.allFriends.Select(f => f.name);
        }

        static JSONNode Server()
        {
            return JSON.Deserialize(File.ReadAllText(Path.Combine(GameSession.DataPath, "pitaya_server.json")));
        }

        static List<string> Posts(List<string> posts)
        {
            // Returns a copy made under the lock, so callers can read it while Answer keeps
            // adding.
            lock (posts)
            {
                return new List<string>(posts);
            }
        }

        /// <summary>
        /// Runs frames while the requests travel, up to ten seconds of real time.
        /// </summary>
        static void WaitWhileRequestsTravel(Func<bool> condition)
        {
            // The deadline uses real time, because Host.Wait advances only game time. The short
            // Sleep gives the listener's threads wall time to answer.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Host.Wait(Host.FrameTime);
                System.Threading.Thread.Sleep(10);
            }
            // Checks the condition once more, so a timeout fails the test with "timed out".
            Assert.True(condition(), "timed out");
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// XXTEA decryption of the Base64 text the tracking sender makes.
        /// </summary>
        static string Decrypt(string base64, string key)
        {
            byte[] bytes = Convert.FromBase64String(base64);
            // Four bytes make one word, so the input length is taken as a multiple of 4.
            uint[] v = new uint[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, v, 0, bytes.Length);
            byte[] keyBytes = new byte[16];
            byte[] given = Encoding.UTF8.GetBytes(key);
            // The key is cut to 16 bytes or padded with zeros to 16.
            Array.Copy(given, keyBytes, Math.Min(given.Length, 16));
            uint[] k = new uint[4];
            Buffer.BlockCopy(keyBytes, 0, k, 0, 16);
            int n = v.Length;
            // The round count is 6 + 52 / n; for n = 8 that is 6 + 6 = 12 rounds. The sum starts
            // at the round count times the XXTEA constant, in 32-bit arithmetic, and falls by the
            // constant each round until it reaches 0.
            uint sum = unchecked((uint)((6 + 52 / n) * 0x9E3779B9L));
            uint y = v[0];
            uint z;
            while (sum != 0)
            {
                uint e = (sum >> 2) & 3;
                int p;
                // Within a round the words are undone from the last to the second; word 0 follows
                // with the last word as its neighbour.
                for (p = n - 1; p > 0; p--)
                {
                    z = v[p - 1];
                    y = v[p] -= (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
                }
                z = v[n - 1];
                y = v[0] -= (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
                sum -= 0x9E3779B9;
            }
            byte[] plain = new byte[n * 4];
            Buffer.BlockCopy(v, 0, plain, 0, plain.Length);
            // The last decrypted word holds the byte length of the plain text, so only that many
            // bytes are decoded.
            return Encoding.UTF8.GetString(plain, 0, (int)v[n - 1]);
        }
    }
}
