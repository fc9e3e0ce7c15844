/*
 * Declares the player's saved state and the operations on it: profile and option flags, paid
 * currency and coins, energy, level scores and stars, event and treasure levels, tutorials, mail,
 * puzzle pictures, login bonuses, tasks, items and friend progress. It does not extend
 * IUpdateable. Data comes in through UpdateNetwork and UpdateLocal and goes out through
 * ExportLocal and ExportToNetwork, so the local and server copies are handled separately. currency
 * and coin have no setter here, so the declared ways to change them are HandleCoin, HandleCurrency
 * and ConsumeCoinAndCurrency, each of which returns an EcnomicLawData.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	//称呼用户或者角色以及角色管理
	public interface IUser
	{
		string userName { get; set; }
		int head { get; set; }
		bool isFirstVisit { get; set; }
		bool isFirstCurrencyDiscount { get; set; }
		bool hasCheckInDay { get; set; }
		int checkInCount { get; set; }
		bool popupCheckInContinue { get; set; }
		int maxWillClearLevelID { get; }

		//活跃等级购买偏心神技能币数
		int showCurrency { get; set; }

		int showCoin { get; set; }

		int friendPoint { get; set; }

		//付费货币
		int currency { get; }

		int currencyFreeSum { get; }

		int currencyBuySum { get; }

		int currencyFree { get; }

		int currencyBuy { get; }

		//暂存值
		int recieve_heart { get; set; }

		/// <summary>
		/// energy has a setter, unlike currency and coin, so code can write it directly.
		/// </summary>
		int energy { get; set; }

		int coin { get; }

		int coinBuySum { get; }

		int coinFreeSum { get; }

		int coinBuy { get; }

		int coinFree { get; }

		int nextEnergyAt { get; set; }

		int lastMatchAt { get; set; }

		//是否第一次发放初始物
		bool hasReceivedInitialCurrency { get; set; }

		bool hasReceivedInitialExtraEnergy { get; set; }

		bool hasSound { get; set; }


		bool hasMusic { get; set; }


		bool hasFullLivesNotification { get; set; }


		bool hasReminderNotifications { get; set; }


		bool isMaxLevelNew { get; set; }


		bool isStarsNew { get; set; }


		bool isStatusNew { get; set; }


		/// <summary>
		/// levelScores and levelStars have no setter, but the returned lists are still mutable;
		/// SetScore and SetStars are the declared writers and each returns a bool.
		/// </summary>
		List<int> levelScores { get; }


		List<int> levelStars { get; }

		//活跃关卡相关
		List<int> eventLevelStars { get; }

		/// <summary>
		/// eventLevelScores can be replaced as a whole list, while eventLevelStars cannot.
		/// </summary>
		List<int> eventLevelScores { get; set; }


		/// <summary>
		/// Treasure level stars and scores are int-keyed dictionaries rather than lists, so their
		/// level ids need not be contiguous.
		/// </summary>
		Dictionary<int, int> treasureLevelStars { get; set; }

		Dictionary<int, int> treasureLevelscore { get; set; }


		List<string> tutorials { get; }


		int newLevelIndex { get; set; }

		int newLevelStars { get; set; }


		int max_lock_level { get; set; }


		/// <summary>
		/// Being a dictionary, boosts holds at most one BoostData per BoostType.
		/// </summary>
		Dictionary<BoostType, BoostData> boosts { get; }
		/// <summary>
		/// Both maps store string values, so any number or date kept in them must be parsed by the
		/// reader.
		/// </summary>
		Dictionary<string, string> friend_send_cd { get; set; }
		Dictionary<string, string> friend_request_cd { get; set; }
		string event_awards { get; set; }

		//偏心神信息
		AvatarData avatarData { get; set; }

		MissionData missionData { get; set; }

		Bagpack bagpack { get; set; }

		//一笔画玩法小关卡数据
		MiniLevelData miniLevelData { get; set; }

		Hex4.EventShopData eventShopData { get; set; }

		//本地邮件数据
		[ObfuscativeJsonPropertyAttribute(JsonPropertyAttribute.First, usekeyword = false)]
		List<string> localMail{ get; set; }

		int reviveTimes{ get; set; }

		bool SetScore(int levelNum, int score);

		int GetScore(int levelNum);

		/// <summary>
		/// UpdateNetwork returns a JSONNode, unlike UpdateLocal, so merging server data can hand a
		/// result back to the caller.
		/// </summary>
		JSONNode UpdateNetwork(JSONNode data);

		void UpdateLocal(JSONNode data);

		JSONNode ExportLocal();

		JSONNode ExportToNetwork();

		bool SetStars(int levelNum, int stars);

		int GetStars(int levelNum);

		/// <summary>
		/// EnsureStars receives the ILevelList, so it can consult level configuration while it
		/// works.
		/// </summary>
		void EnsureStars(ILevelList levelList);

		/// <summary>
		/// The int-to-int map returned for one box matches SetTreasureBoxReward, which takes a box
		/// id, a reward id and a count.
		/// </summary>
		Dictionary<int, int> GetTreasureBoxRewards(int treasureBoxID);

		void SetTreasureBoxReward(int treasureBoxID, int rewardID, int num);

		[ObfuscativeJsonPropertyAttribute(JsonPropertyAttribute.First, usekeyword = false)]
		List<string> storyPlayedData { get; set; }

		/// <summary>
		/// eventId defaults to "-1", itemName to empty and itemAmount to 0, so a caller that only
		/// moves coins can omit them.
		/// </summary>
		EcnomicLawData HandleCoin(int price, int coin, int subCoin, string eventId = "-1", string itemName = "",
			long itemAmount = 0);

		/// <summary>
		/// recharge defaults to false unless the caller passes true.
		/// </summary>
		EcnomicLawData HandleCurrency(int deltaCurrency, bool recharge = false, string eventId = "-1",
			string itemName = "", long itemAmount = 0);

		/// <summary>
		/// Takes a coin amount and a currency amount together in one call.
		/// </summary>
		EcnomicLawData ConsumeCoinAndCurrency(int consumeCoin, int consumeCurrency);

		int currentMapStartLevel { get; set; }
		[ObfuscativeJsonPropertyAttribute(JsonPropertyAttribute.First, usekeyword = false)]
		long saveVer { get; set; }

		bool isMergered { get; set; }

		bool hasLoginFacebook { get; set; }


        /// <summary>
        /// Only key_word is required; arg defaults to -1, and desc and param default to empty.
        /// </summary>
        void AddLocalMail(string key_word, int arg = -1, string desc = "", string param = "");

        /// <summary>
        /// Mail is removed by its string id, the same key type that localMail holds.
        /// </summary>
        void RemoveLocalMail(string mid);

        void Init();

        void GMSetLevelStars(string stars);
        void GMSetMaxLevel(int level);

		void AddGiftHead(int head_id);

		List<int> GetGiftHeadList();

		bool HasGiftHead(int head_id);

		/// <summary>
		/// Flags are addressed by the UserFlag enum, and this interface declares only setting and
		/// testing them.
		/// </summary>
		bool IsSetFlag(UserFlag flag);

		void SetFlag(UserFlag flag);

		bool IsFirstLuckyBonus(int day);

		void SetFirstLuckyBonus(int day);

		int add_heart_limit { get; set; }

		int lastStarCount { get; set; }
		int lastScoreCount { get; set; }

		int lastEventStarCount { get; set; }
		int lastEventScoreCount { get; set; }

		int gachaTimes { get; set; }
		string officalAcount1 { get; set; }

		string officalAcount2 { get; set; }


		List<string> officialAccouts { get; set; }
		//视频广告

		string lastVedioAdDateTime{ get; set; }

		int lastVedioAdTimes{ get; set; }

		string lastVedioAdDateTime_2 { get; set; }

		int lastVedioAdTimes_2 { get; set; }

		string lastVedioAdDateTime_4 { get; set; }

		int lastVedioAdTimes_4 { get; set; }

		/// <summary>
		/// Refresh times here are longs, unlike the string dates used for video ads and login
		/// bonuses.
		/// </summary>
		long lActivityLevelLastRefreshTime { get; set; }

		List<int> listRewardLevelPlayed { get; set; }

		Dictionary<int, long> mapRewardLevelLastRefreshTime { get; set; }

		Dictionary<int, Dictionary<string, string>> mapActivityCheckGetReward { get; set; }

		string newUserGotLocalMails { get; set; }


		string currentBanner { get; set; }


		List<string> totalBanners { get; set; }

		List<string> serialLevelRewards { get; set; }

		Dictionary<int, int> serialProgress { get; set; }


		int LastForceQuitLevelID { get; set; }


		bool hasPuzzleNew { get; set; }


		int newPicId { get; set; }

		List<int> puzzleNew { get; }


		/// <summary>
		/// pages defaults to 5 when it is not given.
		/// </summary>
		int TotalPuzzlePicOfBook(int book, int pages = 5);

		int TotalPuzzlePicOfPage(int pageId);

		List<int> GetPicListOfPage(int pageId);

		void AddPuzzlePic(int picId);

		bool IsGetPuzzlePic(int picId);

		/// <summary>
		/// This overload identifies a picture by book, page and index instead of by picture id.
		/// </summary>
		bool IsGetPuzzlePic(int book, int page, int index);

		bool HasNewOfBook(int bookId);

		bool HasNewOfPage(int pageId);

		bool HasPuzzleNew(int id);

		void RemovePuzzleNew(int picId);

		void SavePlayerPrefs();

		void AddPuzzleNew(int id);

		void AddPuzzleAward(int id);

		bool HasPuzzleAward(int id);

		void RemovePuzzleAward(int id);

		bool IsPageShare(int pageId);

		void SetPageShare(int pageId);

		bool HasSharePuzzleAward();

		bool HasBookSharePuzzleAward(int bookID);

		bool HasPageSharePuzzleAward(int bookID, int pageID);


		int firstPayShopID { get; set; }

		bool isFirstEnterGame { get; set; }

		bool isFirstBuyStepInLevel { get; set; }


		bool isFirstBuy { get; set; }

		int totalLoginDay { get; set; }

		int seriesLoginDay { get; set; }

		string lastLoginBonusStartTime { get; set; }

		string lastLoginBonusEndTime { get; set; }


		int currentLoginBonus { get; set; }

		/// <summary>
		/// Per-type login bonus data is keyed by an int type id, alongside the single-valued start
		/// time and bonus above.
		/// </summary>
		Dictionary<int, string> lastLoginBonusStartTimes { get; set; }
		Dictionary<int, int> currentLoginBonuses { get; set; }


		string upLoginDay { get; set; }

		bool isNewDay { get; set; }

		bool isNewLoginBonus { get; set; }


		int upperEnergyRecoveryTime { get; set; }

		int unlimitEnergyTime { get; set; }

		int unlimitRecoverTime { get; set; }


		/// <summary>
		/// Entries are keyed by int and hold DateTime values rather than strings.
		/// </summary>
		Dictionary<int, System.DateTime> noticePopUpMask { get; set; }

		Dictionary<int, AchievementData> achievementDatas { get; set; }


		Dictionary<int, int> getNoticeRewardDic { get; set; }
		[ObfuscativeJsonPropertyAttribute(JsonPropertyAttribute.First, usekeyword = false)]
		List<int> treasureLevelUnlockList { get; set; }
		[ObfuscativeJsonPropertyAttribute(JsonPropertyAttribute.First, usekeyword = false)]
		List<int> pictureBookUnlockList { get; set; }
		//完成了的拼图分享任务ID
		[ObfuscativeJsonPropertyAttribute(JsonPropertyAttribute.First, usekeyword = false)]
		List<int> completeSharedPuzzleTaskIDList { get; set; }

		List<int> allGetEventRewardIds { get; set; }

		List<int> newGetEventRewardIds { get; set; }

		//新任务触发elementId
		List<int> clearedTaskId{ get; set; }

		int GetMaxEventLevelIndex(int eventId);


		Dictionary<string, string> adWatchRecord { get; set; }


		//是否屏蔽了背景音乐
		bool isBgmOn { get; set; }

		//是否屏蔽了音效
		bool isSeOn { get; set; }


		bool isFirstLoginBonus { get; set; }

		bool firstEnterAnimation { get; set; }

		bool isShowTerms { get; set; }

		Dictionary<int, List<int>> newTaskUnlocked { get; set; }

		int currentBuyStepTimes { get; set; }


		Dictionary<int, int> saleShopItemBuyCount { get; set; }


		bool isOpenedEvaluateView { get; set; }

		/// <summary>
		/// allLevelStarsCount cannot be assigned through this interface.
		/// </summary>
		int allLevelStarsCount { get; }


		/// <summary>
		/// Each level maps to a string-keyed dictionary of LevelProgressInfo, the same shape that
		/// GetFriendLevelProgress returns.
		/// </summary>
		Dictionary<int, Dictionary<string, LevelProgressInfo>> mainLevelsProgress { get; set; }

		List<LevelData> GetAllMainLevelData();

		void ClearEventLevelData(int evenId);

		List<LevelData> GetEventLevelsData(int eventID);
		Dictionary<int, List<LevelData>> GetAllEventLevelData();

		/// <summary>
		/// Item counts are read and changed only by item id through these three methods.
		/// </summary>
		void AddItemNum(int itemID, int addNum);

		void SubItemNum(int itemID, int subNum);

		int GetItemNum(int itemID);

		void AddAvatarItem(int itemID);

		List<int> GetAvatarList();


		bool HasGotAvatar(int avatarID);


		void SetLevelData(int levelNum, LevelData data);

		LevelData GetLevelData(int levelNum);

		LevelData GetCurrentLevelData();

		void RefreshAllLevelStartsCount();


		TaskItemData GetTaskItemData(int dataID);

		TaskData GetTaskData(int dataID);

		TaskItemData EnsureTaskItemData(int dataID);

		TaskData EnsureTaskData(int dataID);

		void CleartTaskData();

		//剧情界面模块
		string GetLoginBonusStartTimeByType(int typeId);

		int GetCurrentLoginBonusByType(int typeId);

		int GetCurrentAvatar();

		void SetCurrentAvatar(int avatarID);

		int GetMaxClearedMainLevel();

		string GetCurLoginDay();

		int GetCurrentExtraEnergy();

		void SetCurrentExtraEnergy(int addEnergy);


		/// <summary>
		/// Tutorials are tracked here by int id, while the tutorials property holds strings.
		/// </summary>
		void AddTutorialId(int id);
		bool IsTutorialComplete(int id);
		int GetMaxCompleteTutorial();
		void ResetTutorialStep();

		int GetTotalStar(IThemeLevel themeInfo);

		/// <summary>
		/// Price and move count of the next move purchase, taken from the settings tiers by
		/// currentBuyStepTimes; the first purchase in a level costs nothing.
		/// </summary>
		int GetCurrentBuyStepDiamondCost();
		int GetCurrentBuyStepCount();

		void AddEventRewardId(int rewardId);

		//设置，是否屏蔽指令
		void GMCommandsCheck(JSONNode data);

		void InitKikiraraData();

		int GetCompletedTaskCount();

		//设置友达关卡进度
		void SetFriendLevelProgress(int levelID, LevelProgressInfo info);

		/// <summary>
		/// The userID string matches the string keys of the dictionary returned by
		/// GetFriendLevelProgress.
		/// </summary>
		void RemoveFriendLevelProgress(int levelID, string userID);

		Dictionary<string, LevelProgressInfo> GetFriendLevelProgress(int levelID);
	}
}
