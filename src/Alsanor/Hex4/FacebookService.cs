/*
 * Manages Facebook login: it keeps cached friend data on disk, tracks login state, drives the
 * sub-services each frame and retries a silent login when the saved state says the player was
 * logged in. Awake loads the saved FacebookServiceData, merges any older friends file, creates the
 * basic-data and request sub-services and starts SDK init. Logging in sets the saved flag and
 * fires onLogin, which makes the basic-data sub-service pull friends. Its update handler saves the
 * data, raises a UI event when one is registered and loads pictures. Logout clears users, the
 * playing list, images and the saved flag, then fires onLogout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using File = System.IO.File;
using Facebook.MiniJSON;
using Facebook.Unity;
using Alsanor.Foundation.Json;
using Alsanor.Utils;
using UnityEngine;
using calmefen;
using calmefen.Base;

namespace Alsanor.Hex4 {

    /// <summary>
    /// Shape of the data saved to disk; FacebookService exposes these same list objects, so
    /// changing them changes what the next Write saves.
    /// </summary>
    class FacebookServiceData {
        public FacebookServiceData() {
            usersPlayingGame    = new List<FacebookUser>();
            friendsNotPlaying   = new List<FacebookUser>();
            levelHelpers        = new List<LevelHelper>();
            // New data is stamped with the current version, so a freshly created record passes the
            // version check in LoadPersistentData.
            version             = FacebookService.PERSITENT_DATA_VERSION;
        }

        public bool isLoggedIn { get; set; }

        public List<FacebookUser> usersPlayingGame {get; set;}
        public List<FacebookUser> friendsNotPlaying {get; set;}
        public List<LevelHelper> levelHelpers { get; set; }

        public int version { get; set; }
    }


    public class FacebookService : MonoBehaviour {
        /// <summary>
        /// Saved data with a lower version is reset on load.
        /// </summary>
        public const int PERSITENT_DATA_VERSION                             = 2;
        private const string PERSISTENT_DATA_FILENAME                       = "facebookServicePersistentData";
        
        /// <summary>
        /// Seconds between automatic login retries.
        /// </summary>
        private const float LOGIN_RETRY_DELAY                               = 60f;

        private const string APPLINKS                                      = "http://game.example/api/share/";
        private const string APPINVITEIMG                                  = "http://game.example/images/fbinvite.png";

        public event Action onLogin = () => {};
        public event Action onLogout = () => {};

        /// <summary>
        /// Lookup by Facebook ID that shares its FacebookUser objects with the lists, so a change
        /// made through either is seen by both.
        /// </summary>
        public Dictionary<string, FacebookUser> users = new Dictionary<string, FacebookUser>();

        public static FacebookService Instance {
            get {
                return _instance;
            }
        }

        /// <summary>
        /// Set on load from the saved entry marked as local player, and replaced on each successful
        /// friend pull.
        /// </summary>
        public FacebookUser myself;
        public FacebookState state {get; set;}
        public string userId {
            get {
                return GetUserID();
            }
        }

        public string userName {
            get {
                return myself != null ? myself.name : string.Empty;
            }
        }

        public string facebookId {
            get {
                return myself != null ? myself.facebookId : string.Empty;
            }
        }

        // total amount of friends including those not playing the game
        public int friendsAmount {
            get {
                return friendsPlayingAmount + invitableFriendsAmount;
            }
        }

        // total amount of friends playing the game
        public int friendsPlayingAmount { get; set; }

        // total amount of friends not playing the game
        public int invitableFriendsAmount { get; set; }

        private void CaptureByUnity(string mFileName)
        {
            Application.CaptureScreenshot(mFileName);
        }

        /// <summary>
        /// Waits for the end of the frame so ReadPixels copies the finished frame from the active
        /// render target, then writes it as PNG.
        /// </summary>
        private IEnumerator CaptureByRect(Rect mRect, string mFileName)
        {
            yield return new WaitForEndOfFrame();

            Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
            mTexture.ReadPixels(mRect, 0, 0);
            mTexture.Apply();

            byte[] bytes = mTexture.EncodeToPNG();
            File.WriteAllBytes(mFileName, bytes);
        }

        /// <summary>
        /// Renders the camera into a temporary render texture and makes it active so ReadPixels
        /// reads from it; the camera target and the active texture are set back to null before the
        /// render texture is destroyed.
        /// </summary>
        private IEnumerator CaptureByCamera(Camera mCamera, Rect mRect, string mFileName)
        {
            yield return new WaitForEndOfFrame();

            RenderTexture mRender = new RenderTexture((int)mRect.width, (int)mRect.height, 0);
            mCamera.targetTexture = mRender;
            mCamera.Render();

            RenderTexture.active = mRender;
            Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);

            mTexture.ReadPixels(mRect, 0, 0);
            mTexture.Apply();

            mCamera.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(mRender);

            byte[] bytes = mTexture.EncodeToPNG();
            File.WriteAllBytes(mFileName, bytes);
        }

        public List<FacebookUser> usersPlayingGame {
            get {
                return _persistentData.data.usersPlayingGame;
            }
        }

        public List<FacebookUser> friendsNotPlaying {
            get {
                return _persistentData.data.friendsNotPlaying;
            }
        }

        public List<LevelHelper> levelHelpers {
            get {
                return _persistentData.data.levelHelpers;
            }
        }
        public FacebookBasicDataSubService basicDataService { get; private set; }
        public FacebookRequestSubService requestService { get; private set; }
        public FacebookImageService imageService { get; private set; }

        /// <summary>
        /// float.MaxValue means no retry is scheduled; Update acts only once Time.time reaches this
        /// value.
        /// </summary>
        private float _nextLoginAttempt = float.MaxValue;

        private ImageCachingService _imageCachingService;

        private Alsanor.Utils.PersistentData<FacebookServiceData> _persistentData;

        /// <summary>
        /// Persistent data must load first, because the list properties and the counts below read
        /// from it.
        /// </summary>
        void Awake() {
            LoadPersistentData();
            ConnectServices();
            SetupSubServices();
            _instance = this;
            if (!FB.IsInitialized) {
                FB.Init(OnInitComplete, OnHideUnity);
            } else {
                FB.ActivateApp();
            }

            // Seeds the counts from the cached lists so friendsAmount has a value before the first
            // pull.
            invitableFriendsAmount = friendsNotPlaying.Count;
            friendsPlayingAmount = usersPlayingGame.Count;
        }

        void OnHideUnity (bool isGameShown) {
            if (!isGameShown) {
            } else {
            }
        }

        private void LoadPersistentData() {
            string persistentDataPath = Path.Combine(Application.persistentDataPath, PERSISTENT_DATA_FILENAME);
            _persistentData = new PersistentData<FacebookServiceData>(persistentDataPath);
            _persistentData.Load();

            // Older data is reset before its lists are copied into users.
            if (_persistentData.data.version < PERSITENT_DATA_VERSION) {
                _persistentData.Reset();
            }

            // Playing users are added first, so an ID present in both lists ends up mapped to the
            // not-playing entry.
            FillUserDict(usersPlayingGame);
            FillUserDict(friendsNotPlaying);

            HandleLegacyData();
            state = _persistentData.data.isLoggedIn ? FacebookState.LoggedIn : FacebookState.LoggedOut;
        }

        private void FillUserDict(List<FacebookUser> userList) {
            for (int i = 0; i < userList.Count; i++) {
                FacebookUser und = userList[i];
                // If several entries are marked as local player, the last one wins.
                users[und.facebookId] = und;
                if (und.isLocalPlayer) {
                    myself = und;
                }
            }
        }

        private void ConnectServices() {
            _imageCachingService    = GetComponent<ImageCachingService>();
            imageService            = GetComponent<FacebookImageService>();
        }

        private void SetupSubServices() {
            basicDataService = new FacebookBasicDataSubService(this);
            // Runs after each successful friend pull: saves the new lists, raises the refresh
            // event only when its ID is registered, then starts loading pictures.
            basicDataService.onBasicDataUpdate += () => {
                _persistentData.Write();
                if (EventManager.HasEventID<UIEventArgs.FacebookBaseInfoRefresh>()) {
                    var data = new UIEventArgs.FacebookBaseInfoRefresh();
                    this.InvokeEvent(data);
                }
                imageService.LoadAllPictures();
            };

            requestService = new FacebookRequestSubService(this);
        }

        private static string GetFacebookAppId() {
            // Any environment other than staging or production uses the staging ID.
            switch(BuildEnvironmentService.type) {
                case BuildEnvironmentTypeId.Staging:        return "YOUR_STAGING_FACEBOOK_APP_ID";
                case BuildEnvironmentTypeId.Production:     return "YOUR_PRODUCTION_FACEBOOK_APP_ID";
                default:                                    return "YOUR_STAGING_FACEBOOK_APP_ID";
            }
        }


        private void OnInitComplete() {
            Log.Info("FACEBOOK : INIT COMPLETE, LOGGED IN = " + FB.IsLoggedIn + ", PERSISTENT DATA LOGGED IN = " + _persistentData.data.isLoggedIn);
            FB.ActivateApp ();
            UpdateState();
            // A live SDK session logs in at once; otherwise a saved logged-in flag schedules a
            // silent retry after LOGIN_RETRY_DELAY, and with neither nothing is scheduled.
            if (FB.IsLoggedIn) {
                OnLoggedIn();
                _nextLoginAttempt = float.MaxValue;
            } else if (_persistentData.data.isLoggedIn) {
                _nextLoginAttempt = Time.time + LOGIN_RETRY_DELAY;
            }
        }

        void Update() {
            float currentTime = Time.time;
            basicDataService.Update(currentTime);
            requestService.Update(currentTime);
            // Clearing the schedule first allows one attempt per schedule; LoginCallback sets a
            // new time if this attempt fails.
            if (currentTime >= _nextLoginAttempt) {
                _nextLoginAttempt = float.MaxValue;
                state = FacebookState.LoggingIn;
                FB.LogInWithReadPermissions(new List<string>() { "email" }, LoginCallback);
            }
        }

        private void OnApplicationPause(bool paused) {
            if (FB.IsInitialized && !paused) {
            }
        }

        public void Login() {
            // Ignored while an attempt is running or while state reads logged in, which includes
            // the case where only the saved flag is set.
            if (state == FacebookState.LoggingIn || state == FacebookState.LoggedIn) {
                return;
            }

            state = FacebookState.LoggingIn;
            FB.LogInWithReadPermissions( new List<string> () { "email" }, LoginCallback);
        }

        public void AppInvite(string inviteCode = "") {
            string strAppLink = APPLINKS;
            if (!string.IsNullOrEmpty(inviteCode))
            {
                // For the code "abc" the link becomes the base link followed by "abc/".
                strAppLink = strAppLink + inviteCode + "/";
            }

            FB.Mobile.AppInvite(
                new System.Uri(strAppLink),
                new System.Uri(APPINVITEIMG),
                InviteCallback
                );                   
        }

        void InviteCallback(IAppInviteResult result)
        {

        }

        void LoginCallback(ILoginResult result) {
            // When the SDK is still not logged in but the saved flag is set, another retry is
            // scheduled, so retries repeat every 60 seconds until one succeeds or Logout clears
            // the flag.
            _nextLoginAttempt = float.MaxValue;
            UpdateState();
            if (FB.IsLoggedIn) {
                OnLoggedIn();
            } else if (_persistentData.data.isLoggedIn) {
                _nextLoginAttempt = Time.time + LOGIN_RETRY_DELAY;
            }
        }

        void OnLoggedIn() {
            Log.Info("FACEBOOK : LOGGED IN USER ID = " + GetUserID() + " / APP ID " + FB.AppId);
            // The flag is written to disk before onLogin, so after a restart OnInitComplete
            // schedules a retry if the SDK session is gone.
            _persistentData.data.isLoggedIn = true;
            _persistentData.Write();
            if (EventManager.HasEventID<UIEventArgs.FacebookLoginStateChange>()) {
                var data = new UIEventArgs.FacebookLoginStateChange();
                this.InvokeEvent(data);
            }
            // FacebookBasicDataSubService listens here and makes its next Update pull friend data.
            onLogin.Invoke();
        }

        private void UpdateState() {
            // The saved flag alone is enough for LoggedIn, so the state can read logged in while
            // only a retry is pending.
            state = (_persistentData.data.isLoggedIn || FB.IsLoggedIn) ? FacebookState.LoggedIn : FacebookState.LoggedOut;
        }

        public void Logout() {
            FB.LogOut();
            users.Clear();
            usersPlayingGame.Clear();
            _imageCachingService.Clear();
            myself = null;
            invitableFriendsAmount = 0;
            friendsPlayingAmount = 0;
            // The flag is cleared and written before onLogout, so later init or login callbacks
            // schedule no automatic retry.
            _persistentData.data.isLoggedIn = false;
            _persistentData.Write();
            state = FacebookState.LoggedOut;
            onLogout.Invoke();
            if (EventManager.HasEventID<UIEventArgs.FacebookLoginStateChange>()) {
                var data = new UIEventArgs.FacebookLoginStateChange();
                this.InvokeEvent(data);
            }
        }

        public void SavePersistentData() {
            _persistentData.Write();
        }


        /// <summary>
        /// Merges an older friends.json file: players in it not yet known are added to users and
        /// usersPlayingGame. The file is deleted afterwards even when it failed to parse, in which
        /// case nothing is merged.
        /// </summary>
        private void HandleLegacyData() {
            string filename = "friends.json";
            string toReadPath = Path.Combine(Application.persistentDataPath, filename);

            if (!File.Exists(toReadPath)) {
                return;
            }
            List<FacebookUser> legacyList = new List<FacebookUser>();
            try {
                string existing = File.ReadAllText(toReadPath);
                legacyList = JSON.Deserialize<List<FacebookUser>>(existing);
            } catch (Exception) {
                // legacy format broken, this is not good, but we are not really in a good position to handle it ...
            }

            for (int i = 0; i < legacyList.Count; i++) {
                FacebookUser user = legacyList[i];
                if (user.isPlayingGame) {
                    if (!users.ContainsKey(user.facebookId)) {
                        users[user.facebookId] = user;
                        usersPlayingGame.Add(user);
                    }
                }
            }
            File.Delete(toReadPath);
        }

        private static FacebookService _instance;

        /// <summary>
        /// Returns an empty string when there is no current access token, so callers must handle an
        /// empty ID.
        /// </summary>
        public static string GetUserID() {
            if (AccessToken.CurrentAccessToken != null) {
                return AccessToken.CurrentAccessToken.UserId;
            }

            return string.Empty;
        }
    }
}
