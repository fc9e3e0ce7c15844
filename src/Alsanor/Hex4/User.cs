/*
 * Holds the player profile in memory and moves it to and from JSON: Init resets every field,
 * UpdateLocal overlays a node on the current values, and Export writes them out for ExportLocal
 * and ExportToNetwork. Coin and currency each keep a bought part, a free part and lifetime sums,
 * changed through HandleCoin, HandleCurrency and ConsumeCoinAndCurrency, which return an
 * EcnomicLawData record. Star setters keep the best result per level and refresh the cached total
 * behind allLevelStarsCount. Puzzle new-markers live in PlayerPrefs instead of the JSON save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Alsanor.Foundation.Json;
using Alsanor.Foundation.Json.Mutable;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The player's profile. Main levels keep score and stars in levelScores/levelStars indexed by
    /// level number, event levels in eventLevelScores/eventLevelStars indexed by number minus
    /// LevelType.EVENT_BASE_LEVEL (plus which event map each one was played in), treasure levels in
    /// the treasure dictionaries and mini levels in miniLevelData. The save is one JSON object built
    /// by ExportLocal; keys missing from a node given to UpdateLocal keep their current value.
    /// </summary>
    public class User : UserBase, IUser
    {
        /// <summary>
        /// Keys of the two star lists in the save node, written by Export and read back by
        /// UpdateLocal.
        /// </summary>
        public const string LEVEL_STARS = "levelStars";
        public const string EVENT_LEVEL_STARS = "eventLevelStars";
        /// <summary>
        /// Key of saveVer, which ExportLocal raises by one before each local export.
        /// </summary>
        public const string SAVE_VER = "saveVer";
        /// <summary>
        /// Key under which isMergered is saved and read; Init starts that property at true.
        /// </summary>
        public const string IS_MERGER = "is_merger";
        /// <summary>
        /// Export-only copies in the shape friends read them from the server: a JSON string of
        /// List&lt;LevelData&gt; and of Dictionary&lt;eventMapId, List&lt;LevelData&gt;&gt;.
        /// </summary>
        public const string MAIN_LEVELS_DATA = "main_levels_data";
        public const string EVENT_LEVELS_DATA = "event_levels_data";

        /// <summary>
        /// ActivityConfig reads the login-bonus tables by type with the indexer, so every type id
        /// below this count always has an entry.
        /// </summary>
        public const int LOGIN_BONUS_TYPE_COUNT = 10;

        /// <summary>
        /// Init sets energy to this value, so a fresh profile starts with 5 energy.
        /// </summary>
        public const int FIRST_LAUNCH_ENERGY = 5;

        /// <summary>
        /// PlayerPrefs keys for puzzleNew, hasPuzzleNew and newPicId. These three values never
        /// enter the JSON save: LoadPlayerPrefs reads them at every Init and SavePlayerPrefs writes
        /// them, so a reset profile keeps its puzzle new-markers.
        /// </summary>
        private const string PREFS_PUZZLE_NEW = "user_puzzle_new";
        private const string PREFS_HAS_PUZZLE_NEW = "user_has_puzzle_new";
        private const string PREFS_NEW_PIC_ID = "user_new_pic_id";

        /// <summary>
        /// Offsets of puzzle award ids: book 1 gives award 1001, page 12 gives award 2012.
        /// HasBookSharePuzzleAward tells the two kinds apart by comparing with 2000.
        /// </summary>
        private const int PUZZLE_BOOK_AWARD_BASE = 1000;
        private const int PUZZLE_PAGE_AWARD_BASE = 2000;

        /// <summary>
        /// Each balance is split into a bought and a free part, and currency and coin return the
        /// sum of the two. The Sum fields only grow when something is added and are not touched by
        /// spending.
        /// </summary>
        private int _currencyBuy;
        private int _currencyFree;
        private int _currencyBuySum;
        private int _currencyFreeSum;
        private int _coinBuy;
        private int _coinFree;
        private int _coinBuySum;
        private int _coinFreeSum;
        /// <summary>
        /// Backing field of lastMatchAt; Init and UpdateLocal write it directly, so resetting or
        /// loading never triggers the setter's reset of move purchases.
        /// </summary>
        private int _lastMatchAt;
        /// <summary>
        /// Extra energy slots, read and written through GetCurrentExtraEnergy and
        /// SetCurrentExtraEnergy and saved under the key extraEnergy.
        /// </summary>
        private int _extraEnergy;
        /// <summary>
        /// Cached sum of levelStars and eventLevelStars, rebuilt by RefreshAllLevelStartsCount; any
        /// code that edits those lists has to call it afterwards or allLevelStarsCount keeps the
        /// old total.
        /// </summary>
        private int _allLevelStarsCount;
        /// <summary>
        /// -1 after Init, which matches no avatar; GetCurrentAvatar falls back to an owned or table
        /// avatar while this value is not owned.
        /// </summary>
        private int _currentAvatar;
        /// <summary>
        /// Bit set of UserFlag values, tested with AND in IsSetFlag and set with OR in SetFlag.
        /// </summary>
        private int _flags;

        /// <summary>
        /// Item id to count; ids missing here read as 0 in GetItemNum.
        /// </summary>
        private Dictionary<int, int> _items;
        private List<int> _avatars;
        private List<int> _giftHeads;
        private List<int> _luckyBonusDays;
        private List<int> _tutorialIds;
        private List<int> _puzzlePics;
        private List<int> _puzzleAwards;
        private List<int> _sharedPages;
        /// <summary>
        /// Treasure box id to a map of reward id to the amount given.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> _treasureBoxRewards;
        /// <summary>
        /// Album progress keyed by album id, and task item progress keyed by task item id; entries
        /// are created on demand by EnsureTaskData and EnsureTaskItemData.
        /// </summary>
        private Dictionary<int, TaskData> _taskDatas;
        private Dictionary<int, TaskItemData> _taskItemDatas;
        /// <summary>
        /// Event map id to the event level numbers played in it. RegisterEventLevel searches every
        /// map before adding, so a level number appears under one map at most.
        /// </summary>
        private Dictionary<int, List<int>> _eventLevelIds;

        public User()
        {
            // Init also reads PlayerPrefs, so constructing a User touches Unity's PlayerPrefs.
            Init();
        }

        #region profile

        public string userName { get; set; }
        public int head { get; set; }
        public bool isFirstVisit { get; set; }
        public bool isFirstCurrencyDiscount { get; set; }
        public bool hasCheckInDay { get; set; }
        public int checkInCount { get; set; }
        public bool popupCheckInContinue { get; set; }
        public int showCurrency { get; set; }
        public int showCoin { get; set; }
        public int friendPoint { get; set; }
        public int recieve_heart { get; set; }
        public bool hasReceivedInitialCurrency { get; set; }
        public bool hasReceivedInitialExtraEnergy { get; set; }
        public bool hasSound { get; set; }
        public bool hasMusic { get; set; }
        public bool hasFullLivesNotification { get; set; }
        public bool hasReminderNotifications { get; set; }
        public bool isStarsNew { get; set; }
        public bool isStatusNew { get; set; }
        public int newLevelIndex { get; set; }
        public int newLevelStars { get; set; }
        public int max_lock_level { get; set; }
        public Dictionary<string, string> friend_send_cd { get; set; }
        public Dictionary<string, string> friend_request_cd { get; set; }
        public string event_awards { get; set; }
        public AvatarData avatarData { get; set; }
        public MissionData missionData { get; set; }
        public Bagpack bagpack { get; set; }
        public MiniLevelData miniLevelData { get; set; }
        public EventShopData eventShopData { get; set; }
        public List<string> localMail { get; set; }
        public int reviveTimes { get; set; }
        public List<string> storyPlayedData { get; set; }
        public int currentMapStartLevel { get; set; }
        /// <summary>
        /// Raised by one on every ExportLocal and restored from the save; nothing in this class
        /// lowers it.
        /// </summary>
        public long saveVer { get; set; }
        public bool isMergered { get; set; }
        public bool hasLoginFacebook { get; set; }
        public int add_heart_limit { get; set; }
        public int lastStarCount { get; set; }
        public int lastEventStarCount { get; set; }
        public int gachaTimes { get; set; }
        public string officalAcount1 { get; set; }
        public string officalAcount2 { get; set; }
        public List<string> officialAccouts { get; set; }
        public string lastVedioAdDateTime { get; set; }
        public int lastVedioAdTimes { get; set; }
        public string lastVedioAdDateTime_2 { get; set; }
        public int lastVedioAdTimes_2 { get; set; }
        public string lastVedioAdDateTime_4 { get; set; }
        public int lastVedioAdTimes_4 { get; set; }
        public long lActivityLevelLastRefreshTime { get; set; }
        public List<int> listRewardLevelPlayed { get; set; }
        public Dictionary<int, long> mapRewardLevelLastRefreshTime { get; set; }
        public Dictionary<int, Dictionary<string, string>> mapActivityCheckGetReward { get; set; }
        public string newUserGotLocalMails { get; set; }
        public string currentBanner { get; set; }
        public List<string> totalBanners { get; set; }
        public List<string> serialLevelRewards { get; set; }
        public Dictionary<int, int> serialProgress { get; set; }
        /// <summary>
        /// -1 after Init; this class only saves and restores it.
        /// </summary>
        public int LastForceQuitLevelID { get; set; }
        /// <summary>
        /// hasPuzzleNew, newPicId and puzzleNew are persisted through PlayerPrefs, not through
        /// Export.
        /// </summary>
        public bool hasPuzzleNew { get; set; }
        public int newPicId { get; set; }
        /// <summary>
        /// Picture ids marked new; AddPuzzleNew and RemovePuzzleNew keep hasPuzzleNew in step with
        /// it.
        /// </summary>
        public List<int> puzzleNew { get; private set; }
        public int firstPayShopID { get; set; }
        public bool isFirstEnterGame { get; set; }
        public bool isFirstBuyStepInLevel { get; set; }
        public bool isFirstBuy { get; set; }
        public int totalLoginDay { get; set; }
        public int seriesLoginDay { get; set; }
        public string lastLoginBonusStartTime { get; set; }
        public string lastLoginBonusEndTime { get; set; }
        public int currentLoginBonus { get; set; }
        /// <summary>
        /// Per login-bonus type tables; EnsureLoginBonusTypes puts keys 0 to 9 back after Init and
        /// after each UpdateLocal.
        /// </summary>
        public Dictionary<int, string> lastLoginBonusStartTimes { get; set; }
        public Dictionary<int, int> currentLoginBonuses { get; set; }
        public string upLoginDay { get; set; }
        public bool isNewDay { get; set; }
        public bool isNewLoginBonus { get; set; }
        public Dictionary<int, DateTime> noticePopUpMask { get; set; }
        public Dictionary<int, AchievementData> achievementDatas { get; set; }
        public Dictionary<int, int> getNoticeRewardDic { get; set; }
        public List<int> treasureLevelUnlockList { get; set; }
        public List<int> pictureBookUnlockList { get; set; }
        public List<int> completeSharedPuzzleTaskIDList { get; set; }
        public List<int> allGetEventRewardIds { get; set; }
        public List<int> newGetEventRewardIds { get; set; }
        public List<int> clearedTaskId { get; set; }
        public Dictionary<string, string> adWatchRecord { get; set; }
        public bool isBgmOn { get; set; }
        public bool isSeOn { get; set; }
        public bool isFirstLoginBonus { get; set; }
        public bool firstEnterAnimation { get; set; }
        public bool isShowTerms { get; set; }
        public Dictionary<int, List<int>> newTaskUnlocked { get; set; }
        public int currentBuyStepTimes { get; set; }
        public Dictionary<int, int> saleShopItemBuyCount { get; set; }
        public bool isOpenedEvaluateView { get; set; }
        /// <summary>
        /// Level id to friend user id to that friend's progress; RemoveFriendLevelProgress drops
        /// levels that end up with no friend.
        /// </summary>
        public Dictionary<int, Dictionary<string, LevelProgressInfo>> mainLevelsProgress { get; set; }
        public List<string> tutorials { get; private set; }
        /// <summary>
        /// Holds an entry for every BoostType after Init; UpdateLocal updates entries in place and
        /// can add more for any number found in the save.
        /// </summary>
        public Dictionary<BoostType, BoostData> boosts { get; private set; }
        /// <summary>
        /// Indexed by level number with slot 0 unused: the GM helpers and EnsureStars work from 1,
        /// and GetMaxClearedMainLevel stops above 0.
        /// </summary>
        public List<int> levelStars { get; private set; }
        public List<int> eventLevelStars { get; private set; }

        public int energy { get; set; }
        public int nextEnergyAt { get; set; }
        public int upperEnergyRecoveryTime { get; set; }
        public int unlimitEnergyTime { get; set; }
        public int unlimitRecoverTime { get; set; }

        /// <summary>
        /// A match starting (StartGame stores its start time here) opens a new level attempt, so
        /// the first bought moves of the level are free again and the move price tiers restart.
        /// </summary>
        public int lastMatchAt
        {
            get { return _lastMatchAt; }
            set
            {
                _lastMatchAt = value;
                // Zero is left out, so clearing the match time keeps the current move price tier;
                // only a real start time resets it.
                if (value != 0)
                {
                    isFirstBuyStepInLevel = true;
                    currentBuyStepTimes = 0;
                }
            }
        }

        #endregion

        #region currency and coin

        public int currency
        {
            // Total spendable currency, bought plus free.
            get { return _currencyBuy + _currencyFree; }
        }

        public int currencyBuy
        {
            get { return _currencyBuy; }
        }

        public int currencyFree
        {
            get { return _currencyFree; }
        }

        /// <summary>
        /// Totals ever received, never lowered by spending.
        /// </summary>
        public int currencyBuySum
        {
            get { return _currencyBuySum; }
        }

        public int currencyFreeSum
        {
            get { return _currencyFreeSum; }
        }

        public int coin
        {
            get { return _coinBuy + _coinFree; }
        }

        public int coinBuy
        {
            get { return _coinBuy; }
        }

        public int coinFree
        {
            get { return _coinFree; }
        }

        public int coinBuySum
        {
            get { return _coinBuySum; }
        }

        public int coinFreeSum
        {
            get { return _coinFreeSum; }
        }

        /// <summary>
        /// coin is the signed change. A price above 0 marks a purchase, whose coins count as bought;
        /// otherwise added coins are free. subCoin is a free bonus added on top. Spending takes the
        /// free part first and never goes below zero.
        /// </summary>
        public EcnomicLawData HandleCoin(int price, int coin, int subCoin, string eventId = "-1", string itemName = "",
            long itemAmount = 0)
        {
            // The record stores the price, and recharge is true exactly when price is above 0, the
            // same test that sends added coins to the bought part.
            EcnomicLawData record = CreateRecord(eventId, itemName, itemAmount, price, price > 0);
            // Example: HandleCoin(120, 50, 0) adds 50 to coinBuy and coinBuySum; HandleCoin(0, 50,
            // 10) adds 50 and then 10 to coinFree, and the record shows a free change of 60.
            if (coin > 0)
            {
                if (price > 0)
                {
                    _coinBuy += coin;
                    _coinBuySum += coin;
                    record.coinBuyChange = coin;
                }
                else
                {
                    _coinFree += coin;
                    _coinFreeSum += coin;
                    record.coinFreeChange = coin;
                }
            }
            else if (coin < 0)
            {
                int fromFree;
                int fromBuy;
                // Example: with 30 free and 100 bought coins, coin -50 takes 30 free and 20
                // bought, leaving 0 and 80 and recording -30 and -20. If coin asks for more than
                // both parts hold, each part stops at zero and the record shows only what was
                // taken. The Sum fields do not move.
                Spend(-coin, ref _coinFree, ref _coinBuy, out fromFree, out fromBuy);
                record.coinFreeChange = -fromFree;
                record.coinBuyChange = -fromBuy;
            }
            if (subCoin > 0)
            {
                _coinFree += subCoin;
                _coinFreeSum += subCoin;
                // Added to whatever the spend set, so coin -20 taken from free coins plus subCoin
                // 5 records a free change of -15.
                record.coinFreeChange += subCoin;
            }
            // Balances are copied after the change, so the record holds both the deltas and the
            // resulting totals.
            FillBalances(record);
            return record;
        }

        public EcnomicLawData HandleCurrency(int deltaCurrency, bool recharge = false, string eventId = "-1",
            string itemName = "", long itemAmount = 0)
        {
            // Currency records carry price 0; the recharge flag alone decides whether a gain
            // counts as bought.
            EcnomicLawData record = CreateRecord(eventId, itemName, itemAmount, 0, recharge);
            // Example: HandleCurrency(100, true) adds 100 to currencyBuy and currencyBuySum;
            // HandleCurrency(100) adds it to the free part and its sum instead.
            if (deltaCurrency > 0)
            {
                if (recharge)
                {
                    _currencyBuy += deltaCurrency;
                    _currencyBuySum += deltaCurrency;
                    record.currencyBuyChange = deltaCurrency;
                }
                else
                {
                    _currencyFree += deltaCurrency;
                    _currencyFreeSum += deltaCurrency;
                    record.currencyFreeChange = deltaCurrency;
                }
            }
            else if (deltaCurrency < 0)
            {
                int fromFree;
                int fromBuy;
                // Same free-first spend as coins: with 10 free and 50 bought, -30 leaves 0 free
                // and 30 bought.
                Spend(-deltaCurrency, ref _currencyFree, ref _currencyBuy, out fromFree, out fromBuy);
                record.currencyFreeChange = -fromFree;
                record.currencyBuyChange = -fromBuy;
            }
            FillBalances(record);
            return record;
        }

        /// <summary>
        /// Spends both balances in one record with eventId "-1" and no item. Negative amounts are
        /// treated as 0 by Spend, so this never adds anything, and each part stops at zero when the
        /// amount is larger than the balance.
        /// </summary>
        public EcnomicLawData ConsumeCoinAndCurrency(int consumeCoin, int consumeCurrency)
        {
            EcnomicLawData record = CreateRecord("-1", string.Empty, 0, 0, false);
            int fromFree;
            int fromBuy;
            // fromFree and fromBuy are reused for the currency spend, which is why each result is
            // copied into the record before the next call.
            Spend(consumeCoin, ref _coinFree, ref _coinBuy, out fromFree, out fromBuy);
            record.coinFreeChange = -fromFree;
            record.coinBuyChange = -fromBuy;
            Spend(consumeCurrency, ref _currencyFree, ref _currencyBuy, out fromFree, out fromBuy);
            record.currencyFreeChange = -fromFree;
            record.currencyBuyChange = -fromBuy;
            FillBalances(record);
            return record;
        }

        /// <summary>
        /// Takes from free first, then from bought, and reports how much came from each through the
        /// out parameters; an amount larger than both parts together is cut to what is there.
        /// </summary>
        private static void Spend(int amount, ref int free, ref int buy, out int fromFree, out int fromBuy)
        {
            // A negative amount is clamped so the subtractions below cannot raise a balance.
            if (amount < 0)
            {
                amount = 0;
            }
            fromFree = Math.Min(amount, free);
            free -= fromFree;
            // Only the rest not covered by free goes to bought: amount 50 with 30 free takes 20
            // from bought.
            fromBuy = Math.Min(amount - fromFree, buy);
            buy -= fromBuy;
        }

        /// <summary>
        /// Fills the fields every record shares and stamps it with
        /// GlobalUtility.GetTimeStamp(true); the change and balance fields are set by the caller.
        /// </summary>
        private static EcnomicLawData CreateRecord(string eventId, string itemName, long itemAmount, int price, bool recharge)
        {
            EcnomicLawData record = new EcnomicLawData();
            record.eventId = eventId;
            record.itemName = itemName;
            record.itemAmount = itemAmount;
            record.price = price;
            record.recharge = recharge;
            record.time = GlobalUtility.GetTimeStamp(true);
            return record;
        }

        private void FillBalances(EcnomicLawData record)
        {
            record.currencyBuy = _currencyBuy;
            record.currencyFree = _currencyFree;
            record.coinBuy = _coinBuy;
            record.coinFree = _coinFree;
        }

        #endregion

        #region init

        /// <summary>
        /// Resets the profile to a first launch. The puzzle flags kept in PlayerPrefs are read back.
        /// </summary>
        public void Init()
        {
            levelScores = new List<int>();
            eventLevelScores = new List<int>();
            levelStars = new List<int>();
            eventLevelStars = new List<int>();
            treasureLevelStars = new Dictionary<int, int>();
            treasureLevelscore = new Dictionary<int, int>();
            isMaxLevelNew = false;
            lastScoreCount = 0;
            lastEventScoreCount = 0;
            lastStarCount = 0;
            lastEventStarCount = 0;

            userName = string.Empty;
            head = 0;
            isFirstVisit = true;
            isFirstCurrencyDiscount = true;
            hasCheckInDay = false;
            checkInCount = 0;
            popupCheckInContinue = false;
            showCurrency = 0;
            showCoin = 0;
            friendPoint = 0;
            recieve_heart = 0;
            hasReceivedInitialCurrency = false;
            hasReceivedInitialExtraEnergy = false;
            hasSound = true;
            hasMusic = true;
            hasFullLivesNotification = true;
            hasReminderNotifications = true;
            isStarsNew = false;
            isStatusNew = false;
            newLevelIndex = 0;
            newLevelStars = 0;
            max_lock_level = 0;
            friend_send_cd = new Dictionary<string, string>();
            friend_request_cd = new Dictionary<string, string>();
            event_awards = string.Empty;
            avatarData = new AvatarData();
            missionData = new MissionData();
            bagpack = new Bagpack();
            miniLevelData = new MiniLevelData();
            eventShopData = new EventShopData();
            localMail = new List<string>();
            reviveTimes = 0;
            storyPlayedData = new List<string>();
            currentMapStartLevel = 0;
            saveVer = 0;
            // A fresh profile starts out marked as merged.
            isMergered = true;
            hasLoginFacebook = false;
            add_heart_limit = 0;
            gachaTimes = 0;
            officalAcount1 = string.Empty;
            officalAcount2 = string.Empty;
            officialAccouts = new List<string>();
            lastVedioAdDateTime = string.Empty;
            lastVedioAdTimes = 0;
            lastVedioAdDateTime_2 = string.Empty;
            lastVedioAdTimes_2 = 0;
            lastVedioAdDateTime_4 = string.Empty;
            lastVedioAdTimes_4 = 0;
            lActivityLevelLastRefreshTime = 0;
            listRewardLevelPlayed = new List<int>();
            mapRewardLevelLastRefreshTime = new Dictionary<int, long>();
            mapActivityCheckGetReward = new Dictionary<int, Dictionary<string, string>>();
            newUserGotLocalMails = string.Empty;
            currentBanner = string.Empty;
            totalBanners = new List<string>();
            serialLevelRewards = new List<string>();
            serialProgress = new Dictionary<int, int>();
            LastForceQuitLevelID = -1;
            firstPayShopID = 0;
            isFirstEnterGame = true;
            isFirstBuyStepInLevel = true;
            isFirstBuy = true;
            totalLoginDay = 0;
            seriesLoginDay = 0;
            lastLoginBonusStartTime = string.Empty;
            lastLoginBonusEndTime = string.Empty;
            currentLoginBonus = 0;
            lastLoginBonusStartTimes = new Dictionary<int, string>();
            currentLoginBonuses = new Dictionary<int, int>();
            // Must follow the creation of the two login-bonus dictionaries just above; it fills
            // types 0 to 9.
            EnsureLoginBonusTypes();
            upLoginDay = string.Empty;
            isNewDay = false;
            isNewLoginBonus = false;
            noticePopUpMask = new Dictionary<int, DateTime>();
            achievementDatas = new Dictionary<int, AchievementData>();
            getNoticeRewardDic = new Dictionary<int, int>();
            treasureLevelUnlockList = new List<int>();
            pictureBookUnlockList = new List<int>();
            completeSharedPuzzleTaskIDList = new List<int>();
            allGetEventRewardIds = new List<int>();
            newGetEventRewardIds = new List<int>();
            clearedTaskId = new List<int>();
            adWatchRecord = new Dictionary<string, string>();
            isBgmOn = true;
            isSeOn = true;
            isFirstLoginBonus = true;
            firstEnterAnimation = true;
            isShowTerms = true;
            newTaskUnlocked = new Dictionary<int, List<int>>();
            currentBuyStepTimes = 0;
            saleShopItemBuyCount = new Dictionary<int, int>();
            isOpenedEvaluateView = false;
            mainLevelsProgress = new Dictionary<int, Dictionary<string, LevelProgressInfo>>();
            tutorials = new List<string>();
            boosts = new Dictionary<BoostType, BoostData>();
            // Must follow the new boosts dictionary; adds one BoostData per BoostType value.
            EnsureBoosts();

            energy = FIRST_LAUNCH_ENERGY;
            nextEnergyAt = 0;
            // Written to the field, not the property, so the move-purchase fields set earlier in
            // Init are left as set.
            _lastMatchAt = 0;
            upperEnergyRecoveryTime = 0;
            unlimitEnergyTime = 0;
            unlimitRecoverTime = 0;
            _extraEnergy = 0;

            _currencyBuy = 0;
            _currencyFree = 0;
            _currencyBuySum = 0;
            _currencyFreeSum = 0;
            _coinBuy = 0;
            _coinFree = 0;
            _coinBuySum = 0;
            _coinFreeSum = 0;

            _currentAvatar = -1;
            _flags = 0;
            _items = new Dictionary<int, int>();
            // A new list, so a list obtained earlier from GetAvatarList keeps its old contents and
            // no longer follows the profile.
            _avatars = new List<int>();
            _giftHeads = new List<int>();
            _luckyBonusDays = new List<int>();
            _tutorialIds = new List<int>();
            _puzzlePics = new List<int>();
            _puzzleAwards = new List<int>();
            _sharedPages = new List<int>();
            _treasureBoxRewards = new Dictionary<int, Dictionary<int, int>>();
            _taskDatas = new Dictionary<int, TaskData>();
            _taskItemDatas = new Dictionary<int, TaskItemData>();
            _eventLevelIds = new Dictionary<int, List<int>>();
            _allLevelStarsCount = 0;

            // Runs last and overwrites puzzleNew, hasPuzzleNew and newPicId from PlayerPrefs, so
            // those values survive a reset.
            LoadPlayerPrefs();
        }

        /// <summary>
        /// Adds only missing types 0 to 9 with an empty start time and bonus 0; existing entries
        /// and keys outside that range stay as they are.
        /// </summary>
        private void EnsureLoginBonusTypes()
        {
            for (int type = 0; type < LOGIN_BONUS_TYPE_COUNT; type++)
            {
                if (!lastLoginBonusStartTimes.ContainsKey(type))
                {
                    lastLoginBonusStartTimes[type] = string.Empty;
                }
                if (!currentLoginBonuses.ContainsKey(type))
                {
                    currentLoginBonuses[type] = 0;
                }
            }
        }

        /// <summary>
        /// Boosts are read with the indexer by type, so every type has an entry.
        /// </summary>
        private void EnsureBoosts()
        {
            // Enum.GetValues yields each defined BoostType, so adding an enum member needs no
            // change here.
            foreach (BoostType type in Enum.GetValues(typeof(BoostType)))
            {
                if (!boosts.ContainsKey(type))
                {
                    boosts[type] = new BoostData();
                }
            }
        }

        /// <summary>
        /// Grants the two starting characters, the first Kiki and the first Lala avatar of the
        /// avatar table, and makes Kiki current when the current avatar is not owned. Needs the
        /// avatar table to be loaded; before that it does nothing.
        /// </summary>
        public void InitKikiraraData()
        {
            // Both lookups return 0 while the avatar table is not loaded or holds no avatar of
            // that type, and a 0 is skipped below.
            int kiki = FindFirstAvatar(AvatarConfig.AvatarType.Kiki);
            int lala = FindFirstAvatar(AvatarConfig.AvatarType.Lala);
            if (kiki > 0)
            {
                AddAvatarItem(kiki);
            }
            if (lala > 0)
            {
                AddAvatarItem(lala);
            }
            // Only replaces the current avatar when it is not owned. After Init the current avatar
            // is -1, so it becomes _avatars[0], which is Kiki when the list was empty and Kiki was
            // found.
            if (!_avatars.Contains(_currentAvatar) && _avatars.Count > 0)
            {
                _currentAvatar = _avatars[0];
            }
        }

        /// <summary>
        /// Id of the first table avatar of the type (any type when type is null), or 0. Ids of 0
        /// and below are empty page slots.
        /// </summary>
        private static int FindFirstAvatar(AvatarConfig.AvatarType? type)
        {
            // A null list from AvatarConfig.Instance gives 0, the same as no match.
            List<IAvatar> avatarList = AvatarConfig.Instance.GetAvatarList();
            if (avatarList == null)
            {
                return 0;
            }
            foreach (IAvatar avatar in avatarList)
            {
                // type null accepts any type; the first positive id in table order wins.
                if (avatar.id > 0 && (type == null || avatar.type == type.Value))
                {
                    return avatar.id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Only runs while nothing is owned; if the table is still unloaded the list stays empty
        /// and the next call tries again.
        /// </summary>
        private void EnsureStartingAvatars()
        {
            if (_avatars.Count == 0)
            {
                InitKikiraraData();
            }
        }

        #endregion

        #region save

        /// <summary>
        /// Merges through UserBase (the newer saveVer wins, see UserDataMergeHandler) and loads the
        /// result into this user.
        /// </summary>
        public override JSONNode UpdateNetwork(JSONNode data)
        {
            // The merged node, not the incoming one, is loaded and returned, so the caller sees
            // what was applied.
            JSONNode merged = base.UpdateNetwork(data);
            UpdateLocal(merged);
            return merged;
        }

        public override JSONNode ExportToNetwork()
        {
            // Starts from the node UserBase builds and adds this class's keys onto the same node.
            JSONNode node = base.ExportToNetwork();
            Export(node);
            return node;
        }

        /// <summary>
        /// Every local save counts as a new version, and the list sizes saved here are what
        /// SaveUser compares the next save against.
        /// </summary>
        public JSONNode ExportLocal()
        {
            // Raised before exporting so the node carries the new version.
            saveVer++;
            // The list lengths are recorded before the export so the node saves them alongside
            // lists of exactly those lengths.
            lastScoreCount = levelScores.Count;
            lastStarCount = levelStars.Count;
            lastEventScoreCount = eventLevelScores.Count;
            lastEventStarCount = eventLevelStars.Count;
            return ExportToNetwork();
        }

        private void Export(JSONNode node)
        {
            MutableJSONNode.Add(node, LEVEL_STARS, levelStars);
            MutableJSONNode.Add(node, EVENT_LEVEL_STARS, eventLevelStars);
            MutableJSONNode.Add(node, "treasureLevelStars", treasureLevelStars);
            MutableJSONNode.Add(node, "treasureLevelscore", treasureLevelscore);
            MutableJSONNode.Add(node, "eventLevelIds", _eventLevelIds);
            // Saved as a JSON string rather than nested objects; GetAllMainLevelData counts to the
            // longer of the score and star lists.
            MutableJSONNode.Add(node, MAIN_LEVELS_DATA, JSON.Serialize(GetAllMainLevelData()));
            MutableJSONNode.Add(node, EVENT_LEVELS_DATA, JSON.Serialize(GetAllEventLevelData()));
            MutableJSONNode.Add(node, SAVE_VER, saveVer);
            MutableJSONNode.Add(node, IS_MERGER, isMergered);
            MutableJSONNode.Add(node, "isMaxLevelNew", isMaxLevelNew);
            MutableJSONNode.Add(node, "lastScoreCount", lastScoreCount);
            MutableJSONNode.Add(node, "lastStarCount", lastStarCount);
            MutableJSONNode.Add(node, "lastEventScoreCount", lastEventScoreCount);
            MutableJSONNode.Add(node, "lastEventStarCount", lastEventStarCount);

            MutableJSONNode.Add(node, "userName", userName);
            MutableJSONNode.Add(node, "head", head);
            MutableJSONNode.Add(node, "isFirstVisit", isFirstVisit);
            MutableJSONNode.Add(node, "isFirstCurrencyDiscount", isFirstCurrencyDiscount);
            MutableJSONNode.Add(node, "hasCheckInDay", hasCheckInDay);
            MutableJSONNode.Add(node, "checkInCount", checkInCount);
            MutableJSONNode.Add(node, "popupCheckInContinue", popupCheckInContinue);
            MutableJSONNode.Add(node, "showCurrency", showCurrency);
            MutableJSONNode.Add(node, "showCoin", showCoin);
            MutableJSONNode.Add(node, "friendPoint", friendPoint);
            MutableJSONNode.Add(node, "recieve_heart", recieve_heart);
            MutableJSONNode.Add(node, "hasReceivedInitialCurrency", hasReceivedInitialCurrency);
            MutableJSONNode.Add(node, "hasReceivedInitialExtraEnergy", hasReceivedInitialExtraEnergy);
            MutableJSONNode.Add(node, "hasSound", hasSound);
            MutableJSONNode.Add(node, "hasMusic", hasMusic);
            MutableJSONNode.Add(node, "hasFullLivesNotification", hasFullLivesNotification);
            MutableJSONNode.Add(node, "hasReminderNotifications", hasReminderNotifications);
            MutableJSONNode.Add(node, "isStarsNew", isStarsNew);
            MutableJSONNode.Add(node, "isStatusNew", isStatusNew);
            MutableJSONNode.Add(node, "newLevelIndex", newLevelIndex);
            MutableJSONNode.Add(node, "newLevelStars", newLevelStars);
            MutableJSONNode.Add(node, "max_lock_level", max_lock_level);
            MutableJSONNode.Add(node, "friend_send_cd", friend_send_cd);
            MutableJSONNode.Add(node, "friend_request_cd", friend_request_cd);
            MutableJSONNode.Add(node, "event_awards", event_awards);
            // Each sub-object's Export pairs are added as top-level keys of this node, so their
            // key names share one namespace with User's own keys; UpdateLocal looks for them there
            // through HasAllKeys.
            AddAll(node, avatarData.Export());
            AddAll(node, missionData.Export());
            AddAll(node, bagpack.Export());
            AddAll(node, miniLevelData.Export());
            AddAll(node, eventShopData.Export());
            MutableJSONNode.Add(node, "localMail", localMail);
            MutableJSONNode.Add(node, "reviveTimes", reviveTimes);
            MutableJSONNode.Add(node, "storyPlayedData", storyPlayedData);
            MutableJSONNode.Add(node, "currentMapStartLevel", currentMapStartLevel);
            MutableJSONNode.Add(node, "hasLoginFacebook", hasLoginFacebook);
            MutableJSONNode.Add(node, "add_heart_limit", add_heart_limit);
            MutableJSONNode.Add(node, "gachaTimes", gachaTimes);
            MutableJSONNode.Add(node, "officalAcount1", officalAcount1);
            MutableJSONNode.Add(node, "officalAcount2", officalAcount2);
            MutableJSONNode.Add(node, "officialAccouts", officialAccouts);
            MutableJSONNode.Add(node, "lastVedioAdDateTime", lastVedioAdDateTime);
            MutableJSONNode.Add(node, "lastVedioAdTimes", lastVedioAdTimes);
            MutableJSONNode.Add(node, "lastVedioAdDateTime_2", lastVedioAdDateTime_2);
            MutableJSONNode.Add(node, "lastVedioAdTimes_2", lastVedioAdTimes_2);
            MutableJSONNode.Add(node, "lastVedioAdDateTime_4", lastVedioAdDateTime_4);
            MutableJSONNode.Add(node, "lastVedioAdTimes_4", lastVedioAdTimes_4);
            MutableJSONNode.Add(node, "lActivityLevelLastRefreshTime", lActivityLevelLastRefreshTime);
            MutableJSONNode.Add(node, "listRewardLevelPlayed", listRewardLevelPlayed);
            MutableJSONNode.Add(node, "mapRewardLevelLastRefreshTime", mapRewardLevelLastRefreshTime);
            MutableJSONNode.Add(node, "mapActivityCheckGetReward", mapActivityCheckGetReward);
            MutableJSONNode.Add(node, "newUserGotLocalMails", newUserGotLocalMails);
            MutableJSONNode.Add(node, "currentBanner", currentBanner);
            MutableJSONNode.Add(node, "totalBanners", totalBanners);
            MutableJSONNode.Add(node, "serialLevelRewards", serialLevelRewards);
            MutableJSONNode.Add(node, "serialProgress", serialProgress);
            MutableJSONNode.Add(node, "LastForceQuitLevelID", LastForceQuitLevelID);
            MutableJSONNode.Add(node, "firstPayShopID", firstPayShopID);
            MutableJSONNode.Add(node, "isFirstEnterGame", isFirstEnterGame);
            MutableJSONNode.Add(node, "isFirstBuyStepInLevel", isFirstBuyStepInLevel);
            MutableJSONNode.Add(node, "isFirstBuy", isFirstBuy);
            MutableJSONNode.Add(node, "totalLoginDay", totalLoginDay);
            MutableJSONNode.Add(node, "seriesLoginDay", seriesLoginDay);
            MutableJSONNode.Add(node, "lastLoginBonusStartTime", lastLoginBonusStartTime);
            MutableJSONNode.Add(node, "lastLoginBonusEndTime", lastLoginBonusEndTime);
            MutableJSONNode.Add(node, "currentLoginBonus", currentLoginBonus);
            MutableJSONNode.Add(node, "lastLoginBonusStartTimes", lastLoginBonusStartTimes);
            MutableJSONNode.Add(node, "currentLoginBonuses", currentLoginBonuses);
            MutableJSONNode.Add(node, "upLoginDay", upLoginDay);
            MutableJSONNode.Add(node, "isNewDay", isNewDay);
            MutableJSONNode.Add(node, "isNewLoginBonus", isNewLoginBonus);
            MutableJSONNode.Add(node, "noticePopUpMask", noticePopUpMask);
            MutableJSONNode.Add(node, "achievementDatas", achievementDatas);
            MutableJSONNode.Add(node, "getNoticeRewardDic", getNoticeRewardDic);
            MutableJSONNode.Add(node, "treasureLevelUnlockList", treasureLevelUnlockList);
            MutableJSONNode.Add(node, "pictureBookUnlockList", pictureBookUnlockList);
            MutableJSONNode.Add(node, "completeSharedPuzzleTaskIDList", completeSharedPuzzleTaskIDList);
            MutableJSONNode.Add(node, "allGetEventRewardIds", allGetEventRewardIds);
            MutableJSONNode.Add(node, "newGetEventRewardIds", newGetEventRewardIds);
            MutableJSONNode.Add(node, "clearedTaskId", clearedTaskId);
            MutableJSONNode.Add(node, "adWatchRecord", adWatchRecord);
            MutableJSONNode.Add(node, "isBgmOn", isBgmOn);
            MutableJSONNode.Add(node, "isSeOn", isSeOn);
            MutableJSONNode.Add(node, "isFirstLoginBonus", isFirstLoginBonus);
            MutableJSONNode.Add(node, "firstEnterAnimation", firstEnterAnimation);
            MutableJSONNode.Add(node, "isShowTerms", isShowTerms);
            MutableJSONNode.Add(node, "newTaskUnlocked", newTaskUnlocked);
            MutableJSONNode.Add(node, "currentBuyStepTimes", currentBuyStepTimes);
            MutableJSONNode.Add(node, "saleShopItemBuyCount", saleShopItemBuyCount);
            MutableJSONNode.Add(node, "isOpenedEvaluateView", isOpenedEvaluateView);
            MutableJSONNode.Add(node, "mainLevelsProgress", mainLevelsProgress);
            MutableJSONNode.Add(node, "tutorials", tutorials);
            MutableJSONNode.Add(node, "tutorialIds", _tutorialIds);
            // Boosts are saved as an object keyed by the numeric enum value written with invariant
            // culture, for example type 2 as "2"; UpdateLocal turns the key back with ParseKey.
            JSONNode boostsNode = JSON.Factory.CreateObjectAsNode();
            foreach (KeyValuePair<BoostType, BoostData> pair in boosts)
            {
                MutableJSONNode.Add(boostsNode, ((int)pair.Key).ToString(CultureInfo.InvariantCulture), pair.Value.Export());
            }
            MutableJSONNode.Add(node, "boosts", boostsNode);

            MutableJSONNode.Add(node, "energy", energy);
            MutableJSONNode.Add(node, "extraEnergy", _extraEnergy);
            MutableJSONNode.Add(node, "nextEnergyAt", nextEnergyAt);
            MutableJSONNode.Add(node, "lastMatchAt", _lastMatchAt);
            MutableJSONNode.Add(node, "upperEnergyRecoveryTime", upperEnergyRecoveryTime);
            MutableJSONNode.Add(node, "unlimitEnergyTime", unlimitEnergyTime);
            MutableJSONNode.Add(node, "unlimitRecoverTime", unlimitRecoverTime);

            // Parts and sums are saved separately; the totals currency and coin are not saved and
            // are recomputed from the parts.
            MutableJSONNode.Add(node, "currencyBuy", _currencyBuy);
            MutableJSONNode.Add(node, "currencyFree", _currencyFree);
            MutableJSONNode.Add(node, "currencyBuySum", _currencyBuySum);
            MutableJSONNode.Add(node, "currencyFreeSum", _currencyFreeSum);
            MutableJSONNode.Add(node, "coinBuy", _coinBuy);
            MutableJSONNode.Add(node, "coinFree", _coinFree);
            MutableJSONNode.Add(node, "coinBuySum", _coinBuySum);
            MutableJSONNode.Add(node, "coinFreeSum", _coinFreeSum);

            MutableJSONNode.Add(node, "items", _items);
            MutableJSONNode.Add(node, "avatars", _avatars);
            MutableJSONNode.Add(node, "currentAvatar", _currentAvatar);
            MutableJSONNode.Add(node, "giftHeads", _giftHeads);
            MutableJSONNode.Add(node, "flags", _flags);
            MutableJSONNode.Add(node, "luckyBonusDays", _luckyBonusDays);
            MutableJSONNode.Add(node, "puzzlePics", _puzzlePics);
            MutableJSONNode.Add(node, "puzzleAwards", _puzzleAwards);
            MutableJSONNode.Add(node, "sharedPages", _sharedPages);
            MutableJSONNode.Add(node, "treasureBoxRewards", _treasureBoxRewards);
            MutableJSONNode.Add(node, "taskDatas", _taskDatas);
            MutableJSONNode.Add(node, "taskItemDatas", _taskItemDatas);
        }

        /// <summary>
        /// Copies string pairs one by one; values stay strings in the node.
        /// </summary>
        private static void AddAll(JSONNode node, IDictionary<string, string> values)
        {
            foreach (KeyValuePair<string, string> pair in values)
            {
                MutableJSONNode.Add(node, pair.Key, pair.Value);
            }
        }

        public void UpdateLocal(JSONNode data)
        {
            // A null node leaves the profile as it is.
            if (data == null)
            {
                return;
            }
            // Read keeps the current value when the key is absent or does not deserialize to a
            // value, so a partial node only overwrites what it carries.
            levelScores = Read(data, LEVEL_SCORES, levelScores);
            eventLevelScores = Read(data, EVENT_LEVEL_SCORES, eventLevelScores);
            levelStars = Read(data, LEVEL_STARS, levelStars);
            eventLevelStars = Read(data, EVENT_LEVEL_STARS, eventLevelStars);
            treasureLevelStars = Read(data, "treasureLevelStars", treasureLevelStars);
            treasureLevelscore = Read(data, "treasureLevelscore", treasureLevelscore);
            _eventLevelIds = Read(data, "eventLevelIds", _eventLevelIds);
            // Plain values use the current value as the fallback for the same reason.
            saveVer = data.GetLong(SAVE_VER, saveVer);
            isMergered = data.GetBoolean(IS_MERGER, isMergered);
            isMaxLevelNew = data.GetBoolean("isMaxLevelNew", isMaxLevelNew);
            lastScoreCount = data.GetInt("lastScoreCount", lastScoreCount);
            lastStarCount = data.GetInt("lastStarCount", lastStarCount);
            lastEventScoreCount = data.GetInt("lastEventScoreCount", lastEventScoreCount);
            lastEventStarCount = data.GetInt("lastEventStarCount", lastEventStarCount);

            userName = data.GetString("userName", userName);
            head = data.GetInt("head", head);
            isFirstVisit = data.GetBoolean("isFirstVisit", isFirstVisit);
            isFirstCurrencyDiscount = data.GetBoolean("isFirstCurrencyDiscount", isFirstCurrencyDiscount);
            hasCheckInDay = data.GetBoolean("hasCheckInDay", hasCheckInDay);
            checkInCount = data.GetInt("checkInCount", checkInCount);
            popupCheckInContinue = data.GetBoolean("popupCheckInContinue", popupCheckInContinue);
            showCurrency = data.GetInt("showCurrency", showCurrency);
            showCoin = data.GetInt("showCoin", showCoin);
            friendPoint = data.GetInt("friendPoint", friendPoint);
            recieve_heart = data.GetInt("recieve_heart", recieve_heart);
            hasReceivedInitialCurrency = data.GetBoolean("hasReceivedInitialCurrency", hasReceivedInitialCurrency);
            hasReceivedInitialExtraEnergy = data.GetBoolean("hasReceivedInitialExtraEnergy", hasReceivedInitialExtraEnergy);
            hasSound = data.GetBoolean("hasSound", hasSound);
            hasMusic = data.GetBoolean("hasMusic", hasMusic);
            hasFullLivesNotification = data.GetBoolean("hasFullLivesNotification", hasFullLivesNotification);
            hasReminderNotifications = data.GetBoolean("hasReminderNotifications", hasReminderNotifications);
            isStarsNew = data.GetBoolean("isStarsNew", isStarsNew);
            isStatusNew = data.GetBoolean("isStatusNew", isStatusNew);
            newLevelIndex = data.GetInt("newLevelIndex", newLevelIndex);
            newLevelStars = data.GetInt("newLevelStars", newLevelStars);
            max_lock_level = data.GetInt("max_lock_level", max_lock_level);
            friend_send_cd = Read(data, "friend_send_cd", friend_send_cd);
            friend_request_cd = Read(data, "friend_request_cd", friend_request_cd);
            event_awards = data.GetString("event_awards", event_awards);
            // A sub-object is updated only when every key its current Export produces is present
            // in the node; if one is missing the whole sub-object keeps its state, so a node
            // carrying only part of it changes nothing.
            if (HasAllKeys(data, avatarData.Export()))
            {
                avatarData.Update(data);
            }
            if (HasAllKeys(data, missionData.Export()))
            {
                missionData.Update(data);
            }
            if (HasAllKeys(data, bagpack.Export()))
            {
                bagpack.Update(data);
            }
            if (HasAllKeys(data, miniLevelData.Export()))
            {
                miniLevelData.Update(data);
            }
            if (HasAllKeys(data, eventShopData.Export()))
            {
                eventShopData.Update(data);
            }
            localMail = Read(data, "localMail", localMail);
            reviveTimes = data.GetInt("reviveTimes", reviveTimes);
            storyPlayedData = Read(data, "storyPlayedData", storyPlayedData);
            currentMapStartLevel = data.GetInt("currentMapStartLevel", currentMapStartLevel);
            hasLoginFacebook = data.GetBoolean("hasLoginFacebook", hasLoginFacebook);
            add_heart_limit = data.GetInt("add_heart_limit", add_heart_limit);
            gachaTimes = data.GetInt("gachaTimes", gachaTimes);
            officalAcount1 = data.GetString("officalAcount1", officalAcount1);
            officalAcount2 = data.GetString("officalAcount2", officalAcount2);
            officialAccouts = Read(data, "officialAccouts", officialAccouts);
            lastVedioAdDateTime = data.GetString("lastVedioAdDateTime", lastVedioAdDateTime);
            lastVedioAdTimes = data.GetInt("lastVedioAdTimes", lastVedioAdTimes);
            lastVedioAdDateTime_2 = data.GetString("lastVedioAdDateTime_2", lastVedioAdDateTime_2);
            lastVedioAdTimes_2 = data.GetInt("lastVedioAdTimes_2", lastVedioAdTimes_2);
            lastVedioAdDateTime_4 = data.GetString("lastVedioAdDateTime_4", lastVedioAdDateTime_4);
            lastVedioAdTimes_4 = data.GetInt("lastVedioAdTimes_4", lastVedioAdTimes_4);
            lActivityLevelLastRefreshTime = data.GetLong("lActivityLevelLastRefreshTime", lActivityLevelLastRefreshTime);
            listRewardLevelPlayed = Read(data, "listRewardLevelPlayed", listRewardLevelPlayed);
            mapRewardLevelLastRefreshTime = Read(data, "mapRewardLevelLastRefreshTime", mapRewardLevelLastRefreshTime);
            mapActivityCheckGetReward = Read(data, "mapActivityCheckGetReward", mapActivityCheckGetReward);
            newUserGotLocalMails = data.GetString("newUserGotLocalMails", newUserGotLocalMails);
            currentBanner = data.GetString("currentBanner", currentBanner);
            totalBanners = Read(data, "totalBanners", totalBanners);
            serialLevelRewards = Read(data, "serialLevelRewards", serialLevelRewards);
            serialProgress = Read(data, "serialProgress", serialProgress);
            LastForceQuitLevelID = data.GetInt("LastForceQuitLevelID", LastForceQuitLevelID);
            firstPayShopID = data.GetInt("firstPayShopID", firstPayShopID);
            isFirstEnterGame = data.GetBoolean("isFirstEnterGame", isFirstEnterGame);
            isFirstBuyStepInLevel = data.GetBoolean("isFirstBuyStepInLevel", isFirstBuyStepInLevel);
            isFirstBuy = data.GetBoolean("isFirstBuy", isFirstBuy);
            totalLoginDay = data.GetInt("totalLoginDay", totalLoginDay);
            seriesLoginDay = data.GetInt("seriesLoginDay", seriesLoginDay);
            lastLoginBonusStartTime = data.GetString("lastLoginBonusStartTime", lastLoginBonusStartTime);
            lastLoginBonusEndTime = data.GetString("lastLoginBonusEndTime", lastLoginBonusEndTime);
            currentLoginBonus = data.GetInt("currentLoginBonus", currentLoginBonus);
            lastLoginBonusStartTimes = Read(data, "lastLoginBonusStartTimes", lastLoginBonusStartTimes);
            currentLoginBonuses = Read(data, "currentLoginBonuses", currentLoginBonuses);
            // A loaded dictionary replaces the defaults, so missing types 0 to 9 are put back
            // here.
            EnsureLoginBonusTypes();
            upLoginDay = data.GetString("upLoginDay", upLoginDay);
            isNewDay = data.GetBoolean("isNewDay", isNewDay);
            isNewLoginBonus = data.GetBoolean("isNewLoginBonus", isNewLoginBonus);
            noticePopUpMask = Read(data, "noticePopUpMask", noticePopUpMask);
            // When present the achievements are rebuilt from scratch, not merged: entries absent
            // from the node are dropped. Each id comes from the entry's own id, else from its key,
            // so key "12" without an id gives achievement 12.
            JSONObject achievementsNode = data.GetDictionary("achievementDatas");
            if (achievementsNode != null)
            {
                achievementDatas = new Dictionary<int, AchievementData>();
                foreach (string key in achievementsNode.Keys)
                {
                    JSONNode item = achievementsNode[key];
                    // ParseKey is evaluated for the fallback even when the entry has an id, so
                    // every key must parse as an integer.
                    AchievementData achievement = new AchievementData(item.GetInt("id", ParseKey(key)));
                    achievement.progressNum = item.GetInt("progressNum", 0);
                    achievement.isComplete = item.GetBoolean("isComplete", false);
                    achievement.isClear = item.GetBoolean("isClear", false);
                    achievementDatas[achievement.id] = achievement;
                }
            }
            getNoticeRewardDic = Read(data, "getNoticeRewardDic", getNoticeRewardDic);
            treasureLevelUnlockList = Read(data, "treasureLevelUnlockList", treasureLevelUnlockList);
            pictureBookUnlockList = Read(data, "pictureBookUnlockList", pictureBookUnlockList);
            completeSharedPuzzleTaskIDList = Read(data, "completeSharedPuzzleTaskIDList", completeSharedPuzzleTaskIDList);
            allGetEventRewardIds = Read(data, "allGetEventRewardIds", allGetEventRewardIds);
            newGetEventRewardIds = Read(data, "newGetEventRewardIds", newGetEventRewardIds);
            clearedTaskId = Read(data, "clearedTaskId", clearedTaskId);
            adWatchRecord = Read(data, "adWatchRecord", adWatchRecord);
            isBgmOn = data.GetBoolean("isBgmOn", isBgmOn);
            isSeOn = data.GetBoolean("isSeOn", isSeOn);
            isFirstLoginBonus = data.GetBoolean("isFirstLoginBonus", isFirstLoginBonus);
            firstEnterAnimation = data.GetBoolean("firstEnterAnimation", firstEnterAnimation);
            isShowTerms = data.GetBoolean("isShowTerms", isShowTerms);
            newTaskUnlocked = Read(data, "newTaskUnlocked", newTaskUnlocked);
            currentBuyStepTimes = data.GetInt("currentBuyStepTimes", currentBuyStepTimes);
            saleShopItemBuyCount = Read(data, "saleShopItemBuyCount", saleShopItemBuyCount);
            isOpenedEvaluateView = data.GetBoolean("isOpenedEvaluateView", isOpenedEvaluateView);
            mainLevelsProgress = Read(data, "mainLevelsProgress", mainLevelsProgress);
            tutorials = Read(data, "tutorials", tutorials);
            _tutorialIds = Read(data, "tutorialIds", _tutorialIds);
            // Boosts are merged: types missing from the node keep their data, and each key creates
            // or updates the BoostData of the cast number, even a number that is not a defined
            // BoostType.
            JSONObject boostsNode = data.GetDictionary("boosts");
            if (boostsNode != null)
            {
                foreach (string key in boostsNode.Keys)
                {
                    BoostType type = (BoostType)ParseKey(key);
                    if (!boosts.ContainsKey(type))
                    {
                        boosts[type] = new BoostData();
                    }
                    boosts[type].Update(boostsNode[key]);
                }
            }

            energy = data.GetInt("energy", energy);
            _extraEnergy = data.GetInt("extraEnergy", _extraEnergy);
            nextEnergyAt = data.GetInt("nextEnergyAt", nextEnergyAt);
            // Read into the field, bypassing the setter, so isFirstBuyStepInLevel and
            // currentBuyStepTimes keep the values read from the node above.
            _lastMatchAt = data.GetInt("lastMatchAt", _lastMatchAt);
            upperEnergyRecoveryTime = data.GetInt("upperEnergyRecoveryTime", upperEnergyRecoveryTime);
            unlimitEnergyTime = data.GetInt("unlimitEnergyTime", unlimitEnergyTime);
            unlimitRecoverTime = data.GetInt("unlimitRecoverTime", unlimitRecoverTime);

            // Each part and sum is restored on its own; the totals follow from the parts.
            _currencyBuy = data.GetInt("currencyBuy", _currencyBuy);
            _currencyFree = data.GetInt("currencyFree", _currencyFree);
            _currencyBuySum = data.GetInt("currencyBuySum", _currencyBuySum);
            _currencyFreeSum = data.GetInt("currencyFreeSum", _currencyFreeSum);
            _coinBuy = data.GetInt("coinBuy", _coinBuy);
            _coinFree = data.GetInt("coinFree", _coinFree);
            _coinBuySum = data.GetInt("coinBuySum", _coinBuySum);
            _coinFreeSum = data.GetInt("coinFreeSum", _coinFreeSum);

            _items = Read(data, "items", _items);
            // A loaded avatar list replaces the one from Init; when it is empty, the next avatar
            // query grants the starting avatars again.
            _avatars = Read(data, "avatars", _avatars);
            _currentAvatar = data.GetInt("currentAvatar", _currentAvatar);
            _giftHeads = Read(data, "giftHeads", _giftHeads);
            _flags = data.GetInt("flags", _flags);
            _luckyBonusDays = Read(data, "luckyBonusDays", _luckyBonusDays);
            _puzzlePics = Read(data, "puzzlePics", _puzzlePics);
            _puzzleAwards = Read(data, "puzzleAwards", _puzzleAwards);
            _sharedPages = Read(data, "sharedPages", _sharedPages);
            _treasureBoxRewards = Read(data, "treasureBoxRewards", _treasureBoxRewards);
            // Album and task item progress are rebuilt like achievements: a present node means
            // full replacement, with ids from the entry or its integer key.
            JSONObject tasksNode = data.GetDictionary("taskDatas");
            if (tasksNode != null)
            {
                _taskDatas = new Dictionary<int, TaskData>();
                foreach (string key in tasksNode.Keys)
                {
                    JSONNode item = tasksNode[key];
                    TaskData task = new TaskData(item.GetInt("id", ParseKey(key)));
                    task.sharereward = item.GetInt("sharereward", 0);
                    task.IsComplte = item.GetBoolean("IsComplte", false);
                    task.reward = item.GetBoolean("reward", false);
                    _taskDatas[task.id] = task;
                }
            }
            JSONObject taskItemsNode = data.GetDictionary("taskItemDatas");
            if (taskItemsNode != null)
            {
                _taskItemDatas = new Dictionary<int, TaskItemData>();
                foreach (string key in taskItemsNode.Keys)
                {
                    JSONNode item = taskItemsNode[key];
                    TaskItemData taskItem = new TaskItemData(item.GetInt("id", ParseKey(key)));
                    taskItem.currentValue = item.GetInt("currentValue", 0);
                    taskItem.isCpmplete = item.GetBoolean("isCpmplete", false);
                    taskItem.reward = item.GetBoolean("reward", false);
                    _taskItemDatas[taskItem.id] = taskItem;
                }
            }

            // The star lists may have been replaced above, so the cached total is rebuilt last.
            RefreshAllLevelStartsCount();
        }

        /// <summary>
        /// Collections are saved as nested JSON; a JSON string holding the same text reads as well.
        /// </summary>
        private static T Read<T>(JSONNode data, string key, T current) where T : class
        {
            // A null node keeps the current value.
            JSONNode node = data.GetNode(key);
            if (node == null)
            {
                return current;
            }
            // The node is turned back into JSON text and deserialized into T, so nested objects
            // map onto T's own dictionaries and lists.
            T value = JSON.Deserialize<T>(node.ToString());
            return value ?? current;
        }

        /// <summary>
        /// True when every exported key is in data; an Export with no keys always passes.
        /// </summary>
        private static bool HasAllKeys(JSONNode data, IDictionary<string, string> exported)
        {
            foreach (string key in exported.Keys)
            {
                if (!data.HasKey(key))
                {
                    return false;
                }
            }
            return true;
        }

        private static int ParseKey(string key)
        {
            // int.Parse with invariant culture; a key that is not an integer throws
            // FormatException and stops UpdateLocal.
            return int.Parse(key, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        #endregion

        #region levels

        /// <summary>
        /// The level after the highest cleared main level, or 0 while no main level is cleared.
        /// </summary>
        public int maxWillClearLevelID
        {
            get
            {
                // Example: with level 7 the highest cleared main level this returns 8; with none
                // cleared it returns 0, not 1.
                int maxCleared = GetMaxClearedMainLevel();
                return maxCleared > 0 ? maxCleared + 1 : 0;
            }
        }

        public int allLevelStarsCount
        {
            get { return _allLevelStarsCount; }
        }

        /// <summary>
        /// Keeps the best score. Main and event levels grow both the score and the star list, so
        /// the two stay the same length.
        /// </summary>
        public bool SetScore(int levelNum, int score)
        {
            // Negative level numbers are rejected before the type lookup.
            if (levelNum < 0)
            {
                return false;
            }
            switch (LevelType.GetLevelType(levelNum))
            {
                case LevelType.TypeID.Main:
                    // Both lists are made long enough for index levelNum before the comparison
                    // below indexes them.
                    EnsureScoreEntry(levelNum);
                    EnsureStarEntry(levelStars, levelNum);
                    // Strictly greater, so an equal or lower score returns false and leaves the
                    // stored one.
                    if (score > levelScores[levelNum])
                    {
                        // Scores are not part of the star total, so no refresh follows.
                        levelScores[levelNum] = score;
                        return true;
                    }
                    return false;
                case LevelType.TypeID.Activity:
                    // Event slots are offsets: level EVENT_BASE_LEVEL + 3 uses index 3.
                    int index = levelNum - LevelType.EVENT_BASE_LEVEL;
                    bool changed = SetEventScore(index, score);
                    EnsureStarEntry(eventLevelStars, index);
                    // Registered whether or not the score improved, so any played event level is
                    // tied to an event map.
                    RegisterEventLevel(levelNum);
                    return changed;
                case LevelType.TypeID.Treasure:
                    // Treasure levels keep their scores in the treasure dictionaries; mini levels
                    // fall to default and return false, so their scores are not stored by this
                    // method.
                    return SetTreasureScore(levelNum, score);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Keeps the best star count, like SetScore.
        /// </summary>
        public bool SetStars(int levelNum, int stars)
        {
            if (levelNum < 0)
            {
                return false;
            }
            bool changed = false;
            switch (LevelType.GetLevelType(levelNum))
            {
                case LevelType.TypeID.Main:
                    EnsureScoreEntry(levelNum);
                    EnsureStarEntry(levelStars, levelNum);
                    if (stars > levelStars[levelNum])
                    {
                        levelStars[levelNum] = stars;
                        changed = true;
                    }
                    break;
                case LevelType.TypeID.Activity:
                    int index = levelNum - LevelType.EVENT_BASE_LEVEL;
                    EnsureEventScoreEntry(index);
                    EnsureStarEntry(eventLevelStars, index);
                    if (stars > eventLevelStars[index])
                    {
                        eventLevelStars[index] = stars;
                        changed = true;
                    }
                    RegisterEventLevel(levelNum);
                    break;
                case LevelType.TypeID.Treasure:
                    changed = SetTreasureStars(levelNum, stars);
                    break;
                case LevelType.TypeID.Mini:
                    // Compared before AddMiniLevelStar so changed reflects the value stored before
                    // this call.
                    changed = stars > miniLevelData.GetLevelStarByLevel(levelNum);
                    miniLevelData.AddMiniLevelStar(levelNum, stars);
                    break;
            }
            // The cached total is rebuilt only when a star value rose; treasure and mini stars are
            // not part of it, but the refresh still runs for them.
            if (changed)
            {
                RefreshAllLevelStartsCount();
            }
            return changed;
        }

        public int GetStars(int levelNum)
        {
            if (levelNum < 0)
            {
                return 0;
            }
            switch (LevelType.GetLevelType(levelNum))
            {
                case LevelType.TypeID.Main:
                    // Reading past the end returns 0 without padding the list.
                    return levelNum < levelStars.Count ? levelStars[levelNum] : 0;
                case LevelType.TypeID.Activity:
                    int index = levelNum - LevelType.EVENT_BASE_LEVEL;
                    return index < eventLevelStars.Count ? eventLevelStars[index] : 0;
                case LevelType.TypeID.Treasure:
                    return GetTreasureStar(levelNum);
                case LevelType.TypeID.Mini:
                    return miniLevelData.GetLevelStarByLevel(levelNum);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Pads with zeros until index is valid: Count 3 and index 5 add three zeros for Count 6.
        /// An index of -1, as EnsureStars passes for an empty list, adds nothing.
        /// </summary>
        private static void EnsureStarEntry(List<int> stars, int index)
        {
            while (stars.Count < index + 1)
            {
                stars.Add(0);
            }
        }

        /// <summary>
        /// An event level belongs to the event map that was open when it was first played.
        /// </summary>
        private void RegisterEventLevel(int levelNum)
        {
            // Checks every map first, so the first map a level is registered under keeps it.
            foreach (List<int> levels in _eventLevelIds.Values)
            {
                if (levels.Contains(levelNum))
                {
                    return;
                }
            }
            ILevelList levelList = ModelInstance.Instance.levelListService;
            // Without a level list service the level goes under map id 0.
            int eventId = levelList != null ? levelList.currentEventID : 0;
            List<int> eventLevels;
            if (!_eventLevelIds.TryGetValue(eventId, out eventLevels))
            {
                eventLevels = new List<int>();
                _eventLevelIds[eventId] = eventLevels;
            }
            eventLevels.Add(levelNum);
        }

        /// <summary>
        /// Pads the star lists to the score lists and gives every scored level at least the stars
        /// its score earns in the level list (and at least one).
        /// </summary>
        public void EnsureStars(ILevelList levelList)
        {
            // Each star list is padded to its score list and each score list to its star list, so
            // both pairs end at the same length; EnsureStarEntry adds nothing for index -1.
            EnsureStarEntry(levelStars, levelScores.Count - 1);
            EnsureScoreEntry(levelStars.Count - 1);
            EnsureStarEntry(eventLevelStars, eventLevelScores.Count - 1);
            EnsureEventScoreEntry(eventLevelStars.Count - 1);
            // Slot 0 of the main lists is skipped; the event loop starts at index 0 because event
            // indexes are offsets from EVENT_BASE_LEVEL.
            for (int i = 1; i < levelScores.Count; i++)
            {
                levelStars[i] = StarsForScore(levelList, i, levelScores[i], levelStars[i]);
            }
            for (int i = 0; i < eventLevelScores.Count; i++)
            {
                // The event index is turned back into a level number for the level list lookup.
                eventLevelStars[i] = StarsForScore(levelList, i + LevelType.EVENT_BASE_LEVEL, eventLevelScores[i], eventLevelStars[i]);
            }
            RefreshAllLevelStartsCount();
        }

        private static int StarsForScore(ILevelList levelList, int levelNum, int score, int stars)
        {
            // An unscored level keeps its stars, even 0.
            if (score <= 0)
            {
                return stars;
            }
            // A scored level has at least one star.
            stars = Math.Max(stars, 1);
            // Only levels for which IsDuplicateLevelID returns true are looked up for score
            // thresholds; the others keep the one-star floor or their stored value.
            if (levelList != null && levelList.IsDuplicateLevelID(levelNum))
            {
                ILevel level = levelList.GetLevelData(levelNum);
                if (level != null)
                {
                    // Max means stars only rise: stored 1 with a score worth 3 gives 3, stored 3
                    // with a score worth 2 stays 3.
                    stars = Math.Max(stars, level.GetStarsForScore(score));
                }
            }
            return stars;
        }

        /// <summary>
        /// Never null: a level without data gives a LevelData with score and stars 0. The object is
        /// a copy; change the level through SetLevelData.
        /// </summary>
        public LevelData GetLevelData(int levelNum)
        {
            // Built from GetScore and GetStars, so levels of every type go through the same
            // per-type lookup.
            return new LevelData(levelNum, GetScore(levelNum), GetStars(levelNum));
        }

        public void SetLevelData(int levelNum, LevelData data)
        {
            // Each setter keeps the better value, so passing lower numbers changes nothing;
            // SetStars refreshes the star total when stars rise.
            SetScore(levelNum, data.score);
            SetStars(levelNum, data.star);
        }

        public LevelData GetCurrentLevelData()
        {
            ILevelList levelList = ModelInstance.Instance.levelListService;
            // Without a level list service this reads level 0.
            return GetLevelData(levelList != null ? levelList.currentLevelIndex : 0);
        }

        /// <summary>
        /// Indexed by level number; entry 0 stands for the unused level 0.
        /// </summary>
        public List<LevelData> GetAllMainLevelData()
        {
            List<LevelData> list = new List<LevelData>();
            // Counts to the longer list so no saved entry is cut off; entries past the shorter
            // list read as 0.
            int count = Math.Max(levelScores.Count, levelStars.Count);
            for (int i = 0; i < count; i++)
            {
                list.Add(GetLevelData(i));
            }
            return list;
        }

        /// <summary>
        /// Levels of one event map in level order; empty for an event never played.
        /// </summary>
        public List<LevelData> GetEventLevelsData(int eventID)
        {
            List<LevelData> list = new List<LevelData>();
            List<int> eventLevels;
            if (_eventLevelIds.TryGetValue(eventID, out eventLevels))
            {
                // Sorts a copy so the stored registration order is left alone.
                List<int> sorted = new List<int>(eventLevels);
                sorted.Sort();
                foreach (int levelNum in sorted)
                {
                    list.Add(GetLevelData(levelNum));
                }
            }
            return list;
        }

        public Dictionary<int, List<LevelData>> GetAllEventLevelData()
        {
            Dictionary<int, List<LevelData>> all = new Dictionary<int, List<LevelData>>();
            foreach (int eventId in _eventLevelIds.Keys)
            {
                // Maps keep their ids, including 0 for levels played without a level list service.
                all[eventId] = GetEventLevelsData(eventId);
            }
            return all;
        }

        /// <summary>
        /// Forgets score and stars of every level played in this event map.
        /// </summary>
        public void ClearEventLevelData(int evenId)
        {
            List<int> eventLevels;
            if (!_eventLevelIds.TryGetValue(evenId, out eventLevels))
            {
                return;
            }
            foreach (int levelNum in eventLevels)
            {
                // Entries past the end of a list are skipped rather than padded.
                int index = levelNum - LevelType.EVENT_BASE_LEVEL;
                if (index < eventLevelScores.Count)
                {
                    eventLevelScores[index] = 0;
                }
                if (index < eventLevelStars.Count)
                {
                    eventLevelStars[index] = 0;
                }
            }
            // Dropping the map lets its level numbers be registered again under the next map that
            // plays them.
            _eventLevelIds.Remove(evenId);
            // Cleared event stars leave the cached total.
            RefreshAllLevelStartsCount();
        }

        /// <summary>
        /// The highest cleared level number of the event map, or 0 when none is cleared.
        /// </summary>
        public int GetMaxEventLevelIndex(int eventId)
        {
            int maxLevel = 0;
            List<int> eventLevels;
            if (_eventLevelIds.TryGetValue(eventId, out eventLevels))
            {
                foreach (int levelNum in eventLevels)
                {
                    // Cleared means stars or score above 0. The result is a level number, not a
                    // list index, and 0 when no level is cleared.
                    if (levelNum > maxLevel && (GetStars(levelNum) > 0 || GetScore(levelNum) > 0))
                    {
                        maxLevel = levelNum;
                    }
                }
            }
            return maxLevel;
        }

        public int GetMaxClearedMainLevel()
        {
            int count = Math.Max(levelScores.Count, levelStars.Count);
            // Walks down from the last entry and stops above slot 0; with levels 1 to 7 cleared
            // and 8 only padded with zeros, the result is 7.
            for (int i = count - 1; i > 0; i--)
            {
                if (GetStars(i) > 0 || GetScore(i) > 0)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Stars of main and event levels, the total friends see.
        /// </summary>
        public void RefreshAllLevelStartsCount()
        {
            // Only main and event stars; treasure and mini stars are left out.
            int count = 0;
            foreach (int stars in levelStars)
            {
                count += stars;
            }
            foreach (int stars in eventLevelStars)
            {
                count += stars;
            }
            _allLevelStarsCount = count;
        }

        public int GetTotalStar(IThemeLevel themeInfo)
        {
            int count = 0;
            // startLevel and endLevel are both counted, and GetStars resolves each number's level
            // type.
            for (int levelNum = themeInfo.startLevel; levelNum <= themeInfo.endLevel; levelNum++)
            {
                count += GetStars(levelNum);
            }
            return count;
        }

        /// <summary>
        /// Comma-separated stars for levels 1, 2, ... ; a level given stars also gets a score of at
        /// least 1 so it counts as cleared.
        /// </summary>
        public void GMSetLevelStars(string stars)
        {
            if (string.IsNullOrEmpty(stars))
            {
                return;
            }
            // Position i sets level i + 1: "3,x,2" gives level 1 three stars, skips level 2 and
            // gives level 3 two stars. Values overwrite, so stars can go down here, unlike
            // SetStars.
            string[] values = stars.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                int levelNum = i + 1;
                int star;
                if (!int.TryParse(values[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out star))
                {
                    continue;
                }
                EnsureScoreEntry(levelNum);
                EnsureStarEntry(levelStars, levelNum);
                levelStars[levelNum] = star;
                // A score of 1 is added only when none is stored, so existing scores are kept.
                if (star > 0 && levelScores[levelNum] <= 0)
                {
                    levelScores[levelNum] = 1;
                }
            }
            RefreshAllLevelStartsCount();
        }

        /// <summary>
        /// Makes levels 1 to level cleared (at least one star) and forgets every main level after it.
        /// </summary>
        public void GMSetMaxLevel(int level)
        {
            // Negative numbers become 0, which keeps only slot 0 and drops every main level.
            if (level < 0)
            {
                level = 0;
            }
            EnsureScoreEntry(level);
            EnsureStarEntry(levelStars, level);
            // The lists are padded first so they reach index level; RemoveRange then drops
            // everything after it, for example level 4 on 10 entries removes indices 5 to 9.
            levelScores.RemoveRange(level + 1, levelScores.Count - level - 1);
            levelStars.RemoveRange(level + 1, levelStars.Count - level - 1);
            for (int i = 1; i <= level; i++)
            {
                // Existing higher stars and scores are kept; only zeros are raised to 1.
                levelStars[i] = Math.Max(levelStars[i], 1);
                levelScores[i] = Math.Max(levelScores[i], 1);
            }
            RefreshAllLevelStartsCount();
        }

        /// <summary>
        /// Applies one GM command node shaped like GMCommandsData ("command", "number", "param"):
        /// "max_level" and "level_stars" overwrite progress.
        /// </summary>
        public void GMCommandsCheck(JSONNode data)
        {
            if (data == null)
            {
                return;
            }
            // Other commands are ignored.
            switch (data.GetString("command", string.Empty))
            {
                case "max_level":
                    GMSetMaxLevel(data.GetInt("number", 0));
                    break;
                case "level_stars":
                    GMSetLevelStars(data.GetString("param", string.Empty));
                    break;
            }
        }

        #endregion

        #region friends

        public void SetFriendLevelProgress(int levelID, LevelProgressInfo info)
        {
            Dictionary<string, LevelProgressInfo> players;
            if (!mainLevelsProgress.TryGetValue(levelID, out players))
            {
                players = new Dictionary<string, LevelProgressInfo>();
                mainLevelsProgress[levelID] = players;
            }
            // A null user id is stored under the empty string; a second entry for the same user
            // replaces the first.
            players[info.userID ?? string.Empty] = info;
        }

        /// <summary>
        /// A level left without players is removed, so mainLevelsProgress only keys levels someone
        /// stands on.
        /// </summary>
        public void RemoveFriendLevelProgress(int levelID, string userID)
        {
            Dictionary<string, LevelProgressInfo> players;
            if (!mainLevelsProgress.TryGetValue(levelID, out players))
            {
                return;
            }
            // Null maps to the empty string here too, matching SetFriendLevelProgress.
            players.Remove(userID ?? string.Empty);
            if (players.Count == 0)
            {
                mainLevelsProgress.Remove(levelID);
            }
        }

        /// <summary>
        /// Null when nobody is on the level.
        /// </summary>
        public Dictionary<string, LevelProgressInfo> GetFriendLevelProgress(int levelID)
        {
            Dictionary<string, LevelProgressInfo> players;
            // TryGetValue leaves players null when the level is missing.
            mainLevelsProgress.TryGetValue(levelID, out players);
            return players;
        }

        #endregion

        #region mail

        /// <summary>
        /// Stores "key_word&amp;time&amp;count&amp;desc&amp;param", the form MailMediator_UGUI reads:
        /// time is now in Unix seconds, count is arg when above 0, desc is stored base64-encoded.
        /// </summary>
        public void AddLocalMail(string key_word, int arg = -1, string desc = "", string param = "")
        {
            // desc is stored as base64 of its UTF-8 bytes, so an '&' inside desc cannot split the
            // fields; an empty or null desc leaves the field empty.
            string encodedDesc = string.IsNullOrEmpty(desc) ? string.Empty : Convert.ToBase64String(Encoding.UTF8.GetBytes(desc));
            // Example: AddLocalMail("gift", 3) stores "gift&<seconds>&3&&", and with the default
            // arg of -1 the count field is empty.
            string mid = key_word
                + "&" + GlobalUtility.GetCurDateTimeToStamp().ToString(CultureInfo.InvariantCulture)
                + "&" + (arg > 0 ? arg.ToString(CultureInfo.InvariantCulture) : string.Empty)
                + "&" + encodedDesc
                + "&" + (param ?? string.Empty);
            localMail.Add(mid);
        }

        public void RemoveLocalMail(string mid)
        {
            // Removes the first entry equal to mid, so mid must be the full stored string.
            localMail.Remove(mid);
        }

        #endregion

        #region items and avatars

        public void AddItemNum(int itemID, int addNum)
        {
            // A missing id counts from 0, and addNum is added as given, negative values included.
            _items[itemID] = GetItemNum(itemID) + addNum;
        }

        /// <summary>
        /// Never goes below 0.
        /// </summary>
        public void SubItemNum(int itemID, int subNum)
        {
            // Example: 3 held and 5 removed leaves 0, not -2.
            _items[itemID] = Math.Max(0, GetItemNum(itemID) - subNum);
        }

        public int GetItemNum(int itemID)
        {
            int num;
            _items.TryGetValue(itemID, out num);
            return num;
        }

        public void AddAvatarItem(int itemID)
        {
            // Duplicates are ignored.
            if (!_avatars.Contains(itemID))
            {
                _avatars.Add(itemID);
            }
        }

        public List<int> GetAvatarList()
        {
            // Returns the stored list itself, so changing it changes the profile.
            EnsureStartingAvatars();
            return _avatars;
        }

        public bool HasGotAvatar(int avatarID)
        {
            EnsureStartingAvatars();
            return _avatars.Contains(avatarID);
        }

        /// <summary>
        /// Falls back to the first owned avatar, then to the first avatar of the table, while none
        /// has been chosen.
        /// </summary>
        public int GetCurrentAvatar()
        {
            EnsureStartingAvatars();
            // Fallback order: the chosen avatar when owned, then the first owned, then the first
            // table avatar, then the stored value, which is -1 after Init.
            if (_avatars.Contains(_currentAvatar))
            {
                return _currentAvatar;
            }
            if (_avatars.Count > 0)
            {
                return _avatars[0];
            }
            int firstAvatar = FindFirstAvatar(null);
            return firstAvatar > 0 ? firstAvatar : _currentAvatar;
        }

        public void SetCurrentAvatar(int avatarID)
        {
            // Not checked against owned avatars; GetCurrentAvatar ignores an unowned choice.
            _currentAvatar = avatarID;
        }

        public void AddGiftHead(int head_id)
        {
            if (!_giftHeads.Contains(head_id))
            {
                _giftHeads.Add(head_id);
            }
        }

        public List<int> GetGiftHeadList()
        {
            return _giftHeads;
        }

        public bool HasGiftHead(int head_id)
        {
            return _giftHeads.Contains(head_id);
        }

        #endregion

        #region flags, energy and move purchases

        public bool IsSetFlag(UserFlag flag)
        {
            // True when any bit of flag is set.
            return (_flags & (int)flag) != 0;
        }

        public void SetFlag(UserFlag flag)
        {
            _flags |= (int)flag;
        }

        /// <summary>
        /// True until SetFirstLuckyBonus records that day.
        /// </summary>
        public bool IsFirstLuckyBonus(int day)
        {
            return !_luckyBonusDays.Contains(day);
        }

        public void SetFirstLuckyBonus(int day)
        {
            if (!_luckyBonusDays.Contains(day))
            {
                _luckyBonusDays.Add(day);
            }
        }

        /// <summary>
        /// Energy slots added on top of settings' base maximum (Settings.maxEnergy adds it).
        /// </summary>
        public int GetCurrentExtraEnergy()
        {
            return _extraEnergy;
        }

        public void SetCurrentExtraEnergy(int addEnergy)
        {
            _extraEnergy = addEnergy;
        }

        public int GetCurrentBuyStepDiamondCost()
        {
            ISettings settings = ModelInstance.Instance.settings;
            // Costs 0 while isFirstBuyStepInLevel is true, which a match start sets; later
            // purchases cost the current tier of perStepNeedCurrency. Missing settings also give
            // 0.
            return settings != null && !isFirstBuyStepInLevel ? GetBuyStepTier(settings.perStepNeedCurrency) : 0;
        }

        public int GetCurrentBuyStepCount()
        {
            ISettings settings = ModelInstance.Instance.settings;
            // The perBuyStepCount tier at the same index as the price; unlike the price it is not
            // 0 for the first purchase.
            return settings != null ? GetBuyStepTier(settings.perBuyStepCount) : 0;
        }

        /// <summary>
        /// The tier of the current purchase; past the last tier the last one repeats.
        /// </summary>
        private int GetBuyStepTier(List<int> tiers)
        {
            if (tiers == null || tiers.Count == 0)
            {
                return 0;
            }
            // Example: tiers [10, 20, 40] with currentBuyStepTimes 1 give 20, with 5 give 40, the
            // last tier, and a negative count gives the first tier.
            int index = Math.Min(Math.Max(currentBuyStepTimes, 0), tiers.Count - 1);
            return tiers[index];
        }

        /// <summary>
        /// Today's date as yyyy-MM-dd, which DateTime.Parse reads back.
        /// </summary>
        public string GetCurLoginDay()
        {
            return GlobalUtility.TimeNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public string GetLoginBonusStartTimeByType(int typeId)
        {
            string startTime;
            // Missing types return an empty string.
            return lastLoginBonusStartTimes.TryGetValue(typeId, out startTime) ? startTime : string.Empty;
        }

        public int GetCurrentLoginBonusByType(int typeId)
        {
            int bonus;
            // Missing types return 0.
            currentLoginBonuses.TryGetValue(typeId, out bonus);
            return bonus;
        }

        #endregion

        #region tutorials, tasks and rewards

        public void AddTutorialId(int id)
        {
            // Duplicates are ignored.
            if (!_tutorialIds.Contains(id))
            {
                _tutorialIds.Add(id);
            }
        }

        public bool IsTutorialComplete(int id)
        {
            return _tutorialIds.Contains(id);
        }

        /// <summary>
        /// The highest completed tutorial id, or 0.
        /// </summary>
        public int GetMaxCompleteTutorial()
        {
            int max = 0;
            foreach (int id in _tutorialIds)
            {
                // Works on the id values, not on the order of completion.
                max = Math.Max(max, id);
            }
            return max;
        }

        public void ResetTutorialStep()
        {
            // Clears every completed tutorial id; the tutorials string list is separate and is
            // left untouched.
            _tutorialIds.Clear();
        }

        public TaskItemData GetTaskItemData(int dataID)
        {
            TaskItemData data;
            // Null when no progress exists yet; EnsureTaskItemData creates it.
            _taskItemDatas.TryGetValue(dataID, out data);
            return data;
        }

        public TaskData GetTaskData(int dataID)
        {
            TaskData data;
            _taskDatas.TryGetValue(dataID, out data);
            return data;
        }

        public TaskItemData EnsureTaskItemData(int dataID)
        {
            TaskItemData data = GetTaskItemData(dataID);
            // Creates, stores and returns a new entry the first time, so callers can write to the
            // result directly.
            if (data == null)
            {
                data = new TaskItemData(dataID);
                _taskItemDatas[dataID] = data;
            }
            return data;
        }

        public TaskData EnsureTaskData(int dataID)
        {
            TaskData data = GetTaskData(dataID);
            if (data == null)
            {
                data = new TaskData(dataID);
                _taskDatas[dataID] = data;
            }
            return data;
        }

        public void CleartTaskData()
        {
            _taskDatas.Clear();
            _taskItemDatas.Clear();
            // Also forgets which albums were marked newly unlocked.
            newTaskUnlocked.Clear();
        }

        /// <summary>
        /// Albums whose every task item is done.
        /// </summary>
        public int GetCompletedTaskCount()
        {
            int count = 0;
            foreach (TaskData data in _taskDatas.Values)
            {
                // Counts the IsComplte flag as stored; nothing here derives it from the task
                // items.
                if (data.IsComplte)
                {
                    count++;
                }
            }
            return count;
        }

        public void AddEventRewardId(int rewardId)
        {
            // Each reward id is kept once.
            if (!allGetEventRewardIds.Contains(rewardId))
            {
                allGetEventRewardIds.Add(rewardId);
            }
        }

        /// <summary>
        /// Rewards already given by the treasure box, as reward id to amount; empty for a box with
        /// none (the returned dictionary is then not stored).
        /// </summary>
        public Dictionary<int, int> GetTreasureBoxRewards(int treasureBoxID)
        {
            Dictionary<int, int> rewards;
            if (!_treasureBoxRewards.TryGetValue(treasureBoxID, out rewards))
            {
                rewards = new Dictionary<int, int>();
            }
            return rewards;
        }

        public void SetTreasureBoxReward(int treasureBoxID, int rewardID, int num)
        {
            Dictionary<int, int> rewards;
            if (!_treasureBoxRewards.TryGetValue(treasureBoxID, out rewards))
            {
                rewards = new Dictionary<int, int>();
                _treasureBoxRewards[treasureBoxID] = rewards;
            }
            // Overwrites the amount rather than adding to it.
            rewards[rewardID] = num;
        }

        #endregion

        #region puzzle pictures

        // A picture id is book * 100 + page-in-book * 10 + index, and a page id is picture id / 10,
        // so picture 123 is index 3 on page 12, the second page of book 1.

        public int TotalPuzzlePicOfBook(int book, int pages = 5)
        {
            int count = 0;
            // Counts page ids book * 10 + 0 through book * 10 + pages, both ends included: book 1
            // with the default 5 counts pages 10 to 15.
            for (int page = 0; page <= pages; page++)
            {
                count += TotalPuzzlePicOfPage(book * 10 + page);
            }
            return count;
        }

        public int TotalPuzzlePicOfPage(int pageId)
        {
            return GetPicListOfPage(pageId).Count;
        }

        public List<int> GetPicListOfPage(int pageId)
        {
            List<int> list = new List<int>();
            foreach (int picId in _puzzlePics)
            {
                // Integer division drops the index digit: 123 / 10 is 12.
                if (picId / 10 == pageId)
                {
                    list.Add(picId);
                }
            }
            // Returns a sorted copy; the stored order is not changed.
            list.Sort();
            return list;
        }

        /// <summary>
        /// A new picture is also marked new until RemovePuzzleNew.
        /// </summary>
        public void AddPuzzlePic(int picId)
        {
            if (!_puzzlePics.Contains(picId))
            {
                _puzzlePics.Add(picId);
                // Only the first time a picture is added does it get marked new.
                AddPuzzleNew(picId);
            }
        }

        public bool IsGetPuzzlePic(int picId)
        {
            return _puzzlePics.Contains(picId);
        }

        public bool IsGetPuzzlePic(int book, int page, int index)
        {
            // Example: book 1, page 2, index 3 gives picture 123.
            return IsGetPuzzlePic(book * 100 + page * 10 + index);
        }

        public bool HasNewOfBook(int bookId)
        {
            foreach (int picId in puzzleNew)
            {
                // Dividing by 100 drops page and index, so 123 belongs to book 1.
                if (picId / 100 == bookId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasNewOfPage(int pageId)
        {
            foreach (int picId in puzzleNew)
            {
                if (picId / 10 == pageId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasPuzzleNew(int id)
        {
            return puzzleNew.Contains(id);
        }

        public void AddPuzzleNew(int id)
        {
            if (!puzzleNew.Contains(id))
            {
                puzzleNew.Add(id);
            }
            // Set even when the id was already marked, so the flag is true after any call.
            hasPuzzleNew = true;
        }

        public void RemovePuzzleNew(int picId)
        {
            puzzleNew.Remove(picId);
            // The flag follows the list, so it clears once the last marker goes.
            hasPuzzleNew = puzzleNew.Count > 0;
        }

        public void SavePlayerPrefs()
        {
            // Not part of the JSON save; the new-markers persist only when this is called, and
            // PlayerPrefs.Save writes them to disk.
            PlayerPrefs.SetString(PREFS_PUZZLE_NEW, JSON.Serialize(puzzleNew));
            PlayerPrefs.SetInt(PREFS_HAS_PUZZLE_NEW, hasPuzzleNew ? 1 : 0);
            PlayerPrefs.SetInt(PREFS_NEW_PIC_ID, newPicId);
            PlayerPrefs.Save();
        }

        private void LoadPlayerPrefs()
        {
            // A null result from deserializing an absent or empty string falls back to an empty
            // list.
            puzzleNew = JSON.Deserialize<List<int>>(PlayerPrefs.GetString(PREFS_PUZZLE_NEW, string.Empty)) ?? new List<int>();
            hasPuzzleNew = PlayerPrefs.GetInt(PREFS_HAS_PUZZLE_NEW, 0) != 0;
            newPicId = PlayerPrefs.GetInt(PREFS_NEW_PIC_ID, 0);
        }

        /// <summary>
        /// Award ids are 1000 + book for a full book and 2000 + page id for a full page; they wait
        /// here until collected.
        /// </summary>
        public void AddPuzzleAward(int id)
        {
            if (!_puzzleAwards.Contains(id))
            {
                // Each award id is kept once.
                _puzzleAwards.Add(id);
            }
        }

        public bool HasPuzzleAward(int id)
        {
            return _puzzleAwards.Contains(id);
        }

        public void RemovePuzzleAward(int id)
        {
            _puzzleAwards.Remove(id);
        }

        public bool IsPageShare(int pageId)
        {
            return _sharedPages.Contains(pageId);
        }

        public void SetPageShare(int pageId)
        {
            if (!_sharedPages.Contains(pageId))
            {
                _sharedPages.Add(pageId);
            }
        }

        public bool HasSharePuzzleAward()
        {
            // True while any book or page award waits.
            return _puzzleAwards.Count > 0;
        }

        public bool HasBookSharePuzzleAward(int bookID)
        {
            foreach (int id in _puzzleAwards)
            {
                // Matches the book award 1000 + book, or a page award whose page id lies in that
                // book: 2012 is page 12, and 12 / 10 is book 1. Book awards stay below 2000 and
                // fail the second test.
                if (id == PUZZLE_BOOK_AWARD_BASE + bookID || (id >= PUZZLE_PAGE_AWARD_BASE && (id - PUZZLE_PAGE_AWARD_BASE) / 10 == bookID))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasPageSharePuzzleAward(int bookID, int pageID)
        {
            // Example: book 1, page 2 looks for award 2012.
            return _puzzleAwards.Contains(PUZZLE_PAGE_AWARD_BASE + bookID * 10 + pageID);
        }

        #endregion
    }
}
