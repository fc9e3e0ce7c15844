/*
 * Declares the game's tunable configuration: animation timings, combo lengths and score values,
 * energy and purchase rules, social and store links, unlock levels and official-account data.
 * Because it extends IUpdateable, an implementation is filled through Update(JSONNode). Members
 * without a setter can change only that way or inside the implementation. Members with a setter
 * can also be overwritten by any code holding an ISettings, so a value read early may differ from
 * one read later. A few strings are marked CanBeNull, and several values are int lists rather than
 * single numbers.
 */
using JetBrains.Annotations;

namespace Alsanor.Hex4
{
	public interface ISettings : IUpdateable
	{
		/// <summary>
		/// Timing values in this block are floats, while the combo lengths and scores below are
		/// ints; the interface fixes no unit for any of them.
		/// </summary>
		float snapInDuration { get; }
		float snapBackDuration { get; }
		float dissolveDuration { get; }
		float loadingDuration{ get; }
		float moveDuration{ get; }
		float scrollDuration{ get; }
		float bulletAnimationDelay{ get; }
		float bombAnimationDelay{ get; }
		float rainbowAnimationDelay{ get; }
		float rainbulletAnimationDelay{ get; }
		float rainbombAnimationDelay{ get; }
		float rainItemSpawnDuration{ get; }
		float magnetoCompanionAnimationDuration{ get; }
		float lastHurrahSpawnAnimationDuration{ get; }
		float lastHurrahSpawnAnimationInterval{ get; }
		float lastHurrahFireworksAnimationDuration{ get; }
		float climberMoveAnimationDuration{ get; }
		float objectivesBannerVisibleDuration{ get; }
		float wonBannerVisibleDuration{ get; }
		float swapItemBoostMoveDuration{ get; }
		float droppableRemoveDuration{ get; }
		float colorSorterBoostMoveDuration{ get; }
		float bossItemSpawnDelay{ get; }
		float phaseCrossDuration{ get; }
		/// <summary>
		/// The minimum, bullet, bomb and rainbow combo lengths are separate read-only ints, and
		/// nothing here relates them, so any ordering between them comes only from the loaded data.
		/// </summary>
		int comboMinLength{ get; }
		int comboBulletLength{ get; }
		int comboBombLength{ get; }
		int comboRainbowLength{ get; }
		/// <summary>
		/// Scores are ints, but scoreUltraModifier and lastHurrahScoreMultiplier are floats, so a
		/// score scaled by either becomes a float and must be converted back before it is stored as
		/// an int.
		/// </summary>
		int scoreComboItem{ get; }
		int scoreItem{ get; }
		int scoreBullet{ get; }
		int scoreBomb{ get; }
		int scoreRainbow{ get; }
		int scoreObstacleLayer{ get; }
		int scoreObjectiveLayer{ get; }
		int scoreBossHit{ get; }
		float scoreUltraModifier{ get; }
		float lastHurrahScoreMultiplier{ get; }
		/// <summary>
		/// Most members from here on have setters, so unlike the timing and score values above they
		/// can be replaced at run time by any holder of the interface.
		/// </summary>
		int scrollThreshold { get; set; }
		int lifeUpdateInterval { get; set; }
		float completionPercentageAlmost { get; set; }
		int companionNotCancelableUntil { get; set; }
		int colorLimiterCompanionMovesActive { get; set; }
		int matchoCompanionMovesActive { get; set; }
		int companionReminderArrowMovesAmount { get; set; }
		string urlHockeyIOS{ get; set; }
		string urlHockeyAndroid{ get; set; }
		int movesLeftWarning{ get; set; }
		int showRateUsAfterLevel{ get; set; }
		string rateUsURL{ get; set; }
		int illegalMovesBeforeShowingHint{ get; set; }
		int bombExplosions{ get; set; }
		bool bombDestroysAllLayers{ get; set; }
		//平台请求被阻塞的时间
		int requestBlockDurationLives{ get; set; }
		int requestBlockDurationInvite{ get; set; }
		int requestBlockDurationSocial { get; set; }
		int boostSpeedupTime{ get; set; }
		float levelPrecharge{ get; set; }
		PrechargeFeatureStatusId prechargeFeature{ get; set; }
		int prechargeFeatureIntroductionLevel{ get; set; }
		int energyRechargeTimeSeconds{ get; set; }
		int energyRechargeTimeSecondsAct { get; set; }
		/// <summary>
		/// maxEnergy has no setter, unlike maxEnergyFacebook and the other energy values around it,
		/// so only the implementation can change it.
		/// </summary>
		int maxEnergy { get; }
		int maxEnergyFacebook{ get; set; }
		int replayRequiredEnergy{ get; set; }
		bool useEnergySystem{ get; set; }

		float acsWeightMatchable{ get; set; }
		float acsWeightSwappable{ get; set; }
		int initialExtraEnergy{ get; set; }

		bool emphasizeFacebookOnIntroScreen{ get; set; }

		bool showLoginPopupAtWorldmap { get; set; }
		int facebookRequestEnergyAmout { get; set; }
		int energyAutoRefillAmount { get; set; }

		int snakeMaxSteps{ get; set; }
		float snakeStepDelay{ get; set; }
		int rowBursterNum{ get; set; }

		bool rotateCannonRandomly { get; set; }

		//---------------config------
		int gacha_pool_index_60{ get; set; }
		int gacha_pool_index_1{ get; set; }
		int gacha_pool_open_60{ get; set; }
		//十连抽券
		int gacha_pool_ticket{ get; set; }
		int avatar_skill_open_level{ get; set; }
		//偏心神技能
		int companionSkillFlyHeadFlag { get; set; }
		//发送一颗友情点活力列时，获得的友情点数
		int friend_send_heart_interval{ get; set; }
		//发送一个求活力请求时，获得的友情点数
		int friend_request_heart_interval { get; set; }

		/// <summary>
		/// CanBeNull marks minVersion and updateURL as possibly absent, so callers should check for
		/// null before they compare or open them.
		/// </summary>
		[CanBeNull]string minVersion { get; }
		[CanBeNull]string updateURL { get; }
		[NotNull]bool skipAnim { get; }
		[NotNull]bool skipFlyBanner { get; }
		/// <summary>
		/// The NotNull annotation lets callers iterate forceToNextLevel without a null check,
		/// although the list can still be empty.
		/// </summary>
		[NotNull]System.Collections.Generic.List<int> forceToNextLevel { get; }
		[NotNull]int maxLevel { get; }
		[NotNull]int sendHeartFriendPoint { get; }
		[CanBeNull]string whiteList { get; }
		/// <summary>
		/// IsInWhiteList takes no argument, so it can only judge against state the implementation
		/// already holds, and whiteList may be null.
		/// </summary>
		bool IsInWhiteList();

		/// <summary>
		/// inviteGift, excludePreBuffID and preItemUnlock are settable List references, so a caller
		/// can replace the whole list as well as edit its contents.
		/// </summary>
		string inviteUrlJP { get; set; }
		string inviteUrlEN { get; set; }
		System.Collections.Generic.List<int> inviteGift { get; set; }
		System.Collections.Generic.List<int> excludePreBuffID { get; set; }
		System.Collections.Generic.List<int> preItemUnlock { get; set; }

		string twitterURL { get; set; }
		string facebookURL { get; set; }
		string lineURL { get; set; }

		//收费道具自己吃星星的价格（甜度）
		float starPrice{ get; set; }
		//每天能收到的最大活力数
		int maxReceiveEnergy { get; set; }

		//每页邮件最大领取封数
		int oneTapReceiveMail { get; set; }

		//经济法相关
		int currency_law { get; }
		string lawA { get; }
		string lawB { get; }
		/// <summary>
		/// isValmetiaFAQ is an int rather than a bool, so callers compare it to a number instead of
		/// testing it directly.
		/// </summary>
		int isValmetiaFAQ { get; }
		string valmetiaFAQUrl { get; }
		string valmetiaFeedUrl { get; }


		/// <summary>
		/// Two fixed slots describe official accounts field by field, while the list properties
		/// below hold one list per attribute.
		/// </summary>
		string officalAccout1 { get; }
		string officalAccout1_name { get; }
		int officalAccout1_star { get; }
		int officalAccout1_level { get; }
		int officalAccout1_avatar { get; }
		string officalAccout1_localMail { get; }
		string officalAccout2 { get; }
		string officalAccout2_name { get; }
		int officalAccout2_star { get; }
		int officalAccout2_level { get; }
		int officalAccout2_avatar { get; }
		string officalAccout2_localMail { get; }

		/// <summary>
		/// Each attribute is a separate list, so code that combines them must use the same index in
		/// every list and allow for lists of different lengths.
		/// </summary>
		System.Collections.Generic.List<string> officialAccouts { get; }
		System.Collections.Generic.List<string> officialAccout_names { get; }
		System.Collections.Generic.List<int> officialAccout_stars { get; }
		System.Collections.Generic.List<int> officialAccout_levels { get; }
		System.Collections.Generic.List<int> officialAccout_avatars { get; }
		System.Collections.Generic.List<string> officialAccouts_localMails { get; }
		//抽10次的邮件
		string gacha10_mail { get; }

		//vedio_ad
		int vedioAdTotalTimes { get; }
		int vedioAdInterval { get; }
		int vedioAdRewardNum { get; }

		//动画速度
		float pipeItemMoveDuration { get; }

		//宝箱相关配置
		int treasureBlood { get; }
		int treasureLevels { get; }

		/// <summary>
		/// IsNewUserLocalMail answers for one mail id string, and newUserLocalMails exposes the
		/// whole set of such ids.
		/// </summary>
		bool IsNewUserLocalMail(string mid);
		System.Collections.Generic.List<string> newUserLocalMails { get; }

		//获取任务开启等级
		int taskUnlockLevel{ get; }

		//压缩包与静态资源的解压比
		float CompressionRatio{ get; }

		//恢复能量时间（按分钟算）
		int perEnergyRecoveryTime{ get; }
		//每次购买所消耗得钻石阶梯
		System.Collections.Generic.List<int> perBuyStepCount { get; }
		//每次购买步数所需要的货币数
		System.Collections.Generic.List<int> perStepNeedCurrency { get; }

		//一轮炸弹需要消除数量
		int chargeNumRoundBomb { get; }
		//二轮炸弹需要消除数量
		int chargeNumDoubleRoundBomb { get; }
		//三轮炸弹需要消除数量
		int chargeNumTriRoundBomb { get; }
		//横排炸弹需要消除数量
		int chargeNumLineBomb { get; }
		//3排炸弹需要消除数量
		int chargeNumTriLineBomb { get; }
		//5排炸弹需要消除数量
		int chargeNumStarBomb { get; }
		//关卡地图的最大可解锁数
		int maxOpenLevel { get; }
		//每张地图的关卡数量
		int perMapLevelNumbs { get; }

		//开启偏心神页面界面
		int avatarUnlockLevel{ get; }
		//开启偏心神Puzzle页面界面
		int puzzleUnlockLevel{ get; }
		//开启偏心神故事页面界面
		int storyUnlockLevel{ get; }
		//连续登陆第一天解锁
		int loginBonusUnlockLevel{ get; }
		//地图活跃等级
		int eventMapUnlockLevel{ get; }

		//MapView 换边时语音播放间隔
		int skillReadyAudioInterval{ get; }
		//地图待机语音提示间隔
		int standbyAudioInterval{ get; }

		//新手教程（序列7）结束后 可直接打开Task界面的关卡
		int canOpenTaskGetViewInTutorialLevel{ get; }

		//全部通关的关卡ID+1
		int clearedLevelIDToEvaluate{ get; }
		//Google Play商店地址
		string evaluateUrlAndroid{ get; }
		//App Store 商店地址
		string evaluateUrliOS{ get; }
	}
}
