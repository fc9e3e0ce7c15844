using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Utils;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
public class Settings : ISettings, IUpdateable
{
	public float snapInDuration { get; private set; }
	public float snapBackDuration { get; private set; }
	public float dissolveDuration { get; private set; }
	public float loadingDuration { get; private set; }
	public float moveDuration { get; private set; }
	public float scrollDuration { get; private set; }
	public float bulletAnimationDelay { get; private set; }
	public float bombAnimationDelay { get; private set; }
	public float rainbowAnimationDelay { get; private set; }
	public float rainbulletAnimationDelay { get; private set; }
	public float rainbombAnimationDelay { get; private set; }
	public float rainItemSpawnDuration { get; private set; }
	public float magnetoCompanionAnimationDuration { get; private set; }
	public float lastHurrahSpawnAnimationDuration { get; private set; }
	public float lastHurrahSpawnAnimationInterval{ get; private set; }
	public float lastHurrahFireworksAnimationDuration { get; private set; }
	public float climberMoveAnimationDuration { get; private set; }
	public float objectivesBannerVisibleDuration { get; private set; }
    public float wonBannerVisibleDuration { get; private set; }
	public float swapItemBoostMoveDuration { get; private set; }
	public float droppableRemoveDuration { get; private set; }
	public float colorSorterBoostMoveDuration { get; private set; }
	public float phaseCrossDuration { get; private set; }
	public float bossItemSpawnDelay { get; private set; }
	public int comboMinLength { get; set; }
	public int comboBulletLength { get; set; }
	public int comboBombLength { get; set; }
	public int comboRainbowLength { get; set; }
	public int scoreComboItem {get; set;}
	public int scoreItem {get; set;}
	public int scoreBullet {get; set;}
	public int scoreBomb {get; set;}
	public int scoreRainbow {get; set;}
	public int scoreObstacleLayer {get; set;}
	public int scoreObjectiveLayer {get; set;}
	public int scoreBossHit {get; set;}
	public float scoreUltraModifier {get; set;}
	public float lastHurrahScoreMultiplier {get; private set;}
	public int scrollThreshold{get; set;}
	public int lifeUpdateInterval {get;set;}
	public float completionPercentageAlmost {get;set;}
	public int companionNotCancelableUntil {get;set;}
	public int colorLimiterCompanionMovesActive {get;set;}
	public int matchoCompanionMovesActive {get; set;}
	public int companionReminderArrowMovesAmount { get; set;}
	public string urlHockeyIOS {get;set;}
	public string urlHockeyAndroid {get;set;}
	public int movesLeftWarning {get;set;}
	public int showRateUsAfterLevel {get;set;}
	public string rateUsURL {get;set;}
	public int illegalMovesBeforeShowingHint {get; set;}
	public int bombExplosions {get; set;}
	public bool bombDestroysAllLayers {get; set;}
	public int requestBlockDurationLives { get; set; }
	public int requestBlockDurationInvite { get; set; }
	public int requestBlockDurationSocial { get; set; }
	public int boostSpeedupTime { get; set; }
    public float levelPrecharge {get;set;}
    public PrechargeFeatureStatusId prechargeFeature {get;set;}
    public int prechargeFeatureIntroductionLevel {get;set;}
    public int energyRechargeTimeSeconds {get;set;}
    public int energyRechargeTimeSecondsAct { get; set; }

	private int _maxEnergy;
    public int maxEnergy
        { 
        get{
            IUser aUser = ModelInstance.Instance.user;
            if (aUser == null) {
                return _maxEnergy;
            }
            else {
                int extraEnergy = aUser.GetCurrentExtraEnergy();
                int energy = _maxEnergy + extraEnergy;
                return (energy > _maxEnergy)? energy : _maxEnergy;
            }
        } 
        private set {  _maxEnergy = value; }
    }

    public int maxEnergyFacebook { get; set; }
    public int replayRequiredEnergy {get;set;}
    public bool useEnergySystem {get;set;}
    public int initialExtraEnergy {get;set;}
    public float acsWeightMatchable {get;set;}
    public float acsWeightSwappable {get;set;}
	public bool emphasizeFacebookOnIntroScreen {get;set;}
	public bool showLoginPopupAtWorldmap {get;set;}
	public int facebookRequestEnergyAmout {get;set;}
	public int energyAutoRefillAmount {get;set;}
	public int snakeMaxSteps {get;set;}
	public float snakeStepDelay {get;set;}
	public int rowBursterNum { get; set;}
	public bool rotateCannonRandomly { get; set; }
	public int avatar_skill_open_level { get; set; }
	public int gacha_pool_index_60 { get; set; }
	public int gacha_pool_open_60 { get; set; }
	public int gacha_pool_index_1 { get; set; }
	public int gacha_pool_ticket { get; set; }
	public int companionSkillFlyHeadFlag { get; set; }
	public int friend_send_heart_interval { get; set; }
	public int friend_request_heart_interval { get; set; }
	public string minVersion { get; set; }
	public string updateURL { get; set; }
	public bool skipAnim {get; set;}
	public bool skipFlyBanner {get; set; }
	public int sendHeartFriendPoint{ get; set; }
	public List<int> forceToNextLevel{ get; set; }

	public Settings() {
		snapInDuration = 0.2f;
		snapBackDuration = 0.1f;
		dissolveDuration = 0.4f;
		moveDuration = 0.1f;
		scrollDuration = 0.5f;
		bulletAnimationDelay = 0.1f;
		bombAnimationDelay = 0.1f;
		rainbowAnimationDelay = 0.1f;
		rainbulletAnimationDelay = 0.2f;
		rainbombAnimationDelay = 0.2f;
		rainItemSpawnDuration = 0.2f;
		magnetoCompanionAnimationDuration = 0.3f;
		objectivesBannerVisibleDuration = 1.8f;
        wonBannerVisibleDuration = 0.8f;
		swapItemBoostMoveDuration = 0.3f;
		droppableRemoveDuration = 0.3f;
		colorSorterBoostMoveDuration = 1.0f;
		climberMoveAnimationDuration = 0.8f;
		bossItemSpawnDelay = 0.2f;
		phaseCrossDuration = 0.15f;
		lastHurrahSpawnAnimationDuration = 0.3f;
		lastHurrahSpawnAnimationInterval = 0.1f;
		lastHurrahFireworksAnimationDuration = 2f;
	
		comboMinLength = 4;
		comboBulletLength = 5;
		comboBombLength = 6;
		comboRainbowLength = 7;

		scoreComboItem = 20;
		scoreItem = 50;
		scoreBullet = 1000;
		scoreBomb = 1500;
		scoreRainbow = 2000;
		scoreObstacleLayer = 50;
		scoreObjectiveLayer = 2500;
		scoreBossHit = 250;
		scoreUltraModifier = 1.5f;
		lastHurrahScoreMultiplier = 1.0f;

		scrollThreshold = 3;
		lifeUpdateInterval = 900;
		completionPercentageAlmost = 0.9f;
		companionNotCancelableUntil = 0;
		colorLimiterCompanionMovesActive = 2;
		matchoCompanionMovesActive = 2;
		companionReminderArrowMovesAmount = 2;
		urlHockeyIOS = string.Empty;
		urlHockeyAndroid = string.Empty;
		movesLeftWarning = 5;
		showRateUsAfterLevel = 9;
		rateUsURL = string.Empty;
		illegalMovesBeforeShowingHint = 3;
		bombExplosions = 1;
		bombDestroysAllLayers = true;
		 
		requestBlockDurationLives = 4 * 60 * 60;
		requestBlockDurationInvite = 23 * 60 * 60;
		requestBlockDurationSocial = 23 * 60 * 60;
		boostSpeedupTime = 60 * 60;

        levelPrecharge = 0.2f;
        prechargeFeature = PrechargeFeatureStatusId.Disabled;
        prechargeFeatureIntroductionLevel = 7;

        energyRechargeTimeSeconds = 30 * 60;
        energyRechargeTimeSecondsAct = 20 * 60;
        maxEnergy = 10;
        maxEnergyFacebook = 15;
        replayRequiredEnergy = 1;
        useEnergySystem = false;
        initialExtraEnergy = 5;

        acsWeightMatchable = 0.5f;
        acsWeightSwappable = 0.5f;
        emphasizeFacebookOnIntroScreen = false;
        showLoginPopupAtWorldmap = false;
        facebookRequestEnergyAmout = 10;
        energyAutoRefillAmount = 1;

        snakeMaxSteps = 9;
		snakeStepDelay = 0.2f;

		rowBursterNum = 4;
		rotateCannonRandomly = false;
		gacha_pool_index_1 = 0;
		gacha_pool_index_60 = 0;
		gacha_pool_open_60 = 60;
		gacha_pool_ticket = 0;
		avatar_skill_open_level = 0;
		companionSkillFlyHeadFlag = 0;
		friend_send_heart_interval = 6;
		friend_request_heart_interval = 0;
		loadingDuration = 2.0f;
		minVersion = null;
		updateURL = null;
		skipAnim = false;
		skipFlyBanner = false;
		forceToNextLevel = new List<int>();
		maxLevel = 0;
		sendHeartFriendPoint = 1;
		whiteList = string.Empty;
		inviteUrlJP = string.Empty;
		inviteUrlEN = string.Empty;
		inviteGift = new List<int>();
		excludePreBuffID = new List<int>();
		preItemUnlock = new List<int>();
		twitterURL = null;
		facebookURL = null;
		lineURL = null;
		starPrice = 2.0f;
		maxReceiveEnergy = 30;
		oneTapReceiveMail = 1;
		currency_law = 0;
		lawA = string.Empty;
		lawB = string.Empty;
		isValmetiaFAQ = 0;
		valmetiaFAQUrl = string.Empty;
		valmetiaFeedUrl = string.Empty;
		officalAccout1 = string.Empty;
		officalAccout1_level = 0;
		officalAccout1_name = string.Empty;
		officalAccout1_star = 0;
		officalAccout1_avatar = 1;
		officalAccout1_localMail = string.Empty;
		officalAccout2 = string.Empty;
		officalAccout2_level = 0;
		officalAccout2_name = string.Empty;
		officalAccout2_star = 0;
		officalAccout2_avatar = 1;
		officalAccout2_localMail = string.Empty;
		officialAccouts = new List<string>();
		officialAccout_avatars = new List<int>();
		officialAccout_levels = new List<int>();
		officialAccout_stars = new List<int>();
		officialAccout_names = new List<string>();
		officialAccouts_localMails = new List<string>();
		gacha10_mail = string.Empty;
		vedioAdTotalTimes = 4;
		vedioAdInterval = 180 * 60 - 1;
		vedioAdRewardNum = 1;
		pipeItemMoveDuration = 0.5f;
		treasureBlood = 10;
		treasureLevels = 5;
		newUserLocalMails = new List<string>();

		perEnergyRecoveryTime = 0;

		chargeNumRoundBomb = 0;
		chargeNumDoubleRoundBomb = 0;
		chargeNumTriRoundBomb = 0;
		chargeNumLineBomb = 0;
		chargeNumTriLineBomb = 0;
		chargeNumStarBomb = 0;

		avatarUnlockLevel = 0;
		puzzleUnlockLevel = 0;
		storyUnlockLevel = 0;
		loginBonusUnlockLevel = 0;
		taskUnlockLevel = 0;
		eventMapUnlockLevel = 0;
		skillReadyAudioInterval = 0;
		standbyAudioInterval = 0;
		canOpenTaskGetViewInTutorialLevel = 0;

		clearedLevelIDToEvaluate = 0;
		evaluateUrlAndroid = string.Empty;
		evaluateUrliOS = string.Empty;
	}

	public bool IsNewUserLocalMail(string mid)
	{
		if (!string.IsNullOrEmpty(mid) && newUserLocalMails.Contains (mid.Split('&')[0])) {
						
						return true;
				}
		return false;
	}

	public void Update (JSONNode data)
	{
		snapInDuration = data.GetFloat("snapInDuration", 0.0f);
		snapBackDuration = data.GetFloat("snapBackDuration", 0.0f);
		dissolveDuration =  data.GetFloat("dissolveDuration", 0.0f);
		moveDuration = data.GetFloat("moveDuration", 0.0f);
		bulletAnimationDelay = data.GetFloat("bulletAnimationDelay", 0.0f);
		bombAnimationDelay = data.GetFloat("bombAnimationDelay", 0.0f);
		rainbowAnimationDelay = data.GetFloat("rainbowAnimationDelay", 0.0f);
		rainbulletAnimationDelay = data.GetFloat("rainbulletAnimationDelay", 0.0f);
		rainbombAnimationDelay = data.GetFloat("rainbombAnimationDelay", 0.0f);
		rainItemSpawnDuration = data.GetFloat("rainItemSpawnDuration", 0.0f);
		magnetoCompanionAnimationDuration = data.GetFloat("magnetoCompanionAnimationDuration", 0.0f);
		objectivesBannerVisibleDuration = data.GetFloat("objectivesBannerVisibleDuration", 0.0f);
        wonBannerVisibleDuration = data.GetFloat("wonBannerVisibleDuration", 0.0f);
		swapItemBoostMoveDuration = data.GetFloat("swapItemBoostMoveDuration", 0.0f);
		droppableRemoveDuration = data.GetFloat("droppableRemoveDuration", 0.0f);
		colorSorterBoostMoveDuration = data.GetFloat("colorSorterBoostMoveDuration", 0.0f);
		climberMoveAnimationDuration = data.GetFloat("climberMoveAnimationDuration", 0.0f);
		bossItemSpawnDelay = data.GetFloat("bossItemSpawnDelay", 0.2f);
        phaseCrossDuration = data.GetFloat("phaseCrossDuration", 0.15f);
		lastHurrahSpawnAnimationDuration = data.GetFloat("lastHurrahSpawnAnimationDuration", 0.0f);
		lastHurrahSpawnAnimationInterval = data.GetFloat("lastHurrahSpawnAnimationInterval", 0.0f);
		lastHurrahFireworksAnimationDuration = data.GetFloat("lastHurrahFireworksAnimationDuration", 0.0f);

		comboMinLength = data.GetInt("comboMinLength", 0);
		comboBulletLength = data.GetInt("comboBulletLength", 0);
		comboBombLength = data.GetInt("comboBombLength", 0);
		comboRainbowLength = data.GetInt("comboRainbowLength", 0);

		scoreComboItem = data.GetInt("scoreComboItem", 0);
		scoreItem = data.GetInt("scoreItem", 0);
		scoreBullet = data.GetInt("scoreBullet", 0);
		scoreBomb = data.GetInt("scoreBomb", 0);
		scoreRainbow = data.GetInt("scoreRainbow", 0);
		scoreObstacleLayer = data.GetInt("scoreObstacleLayer", 0);
		scoreObjectiveLayer = data.GetInt("scoreObjectiveLayer", 0);
		scoreBossHit = data.GetInt("scoreBossHit", 0);
		scoreUltraModifier = data.GetFloat("scoreUltraModifier", 0.0f);

		scrollThreshold = data.GetInt("scrollThreshold", 0);
		lastHurrahScoreMultiplier = data.GetFloat("lastHurrahScoreMultiplier", 0.0f);

		lifeUpdateInterval = data.GetInt("lifeUpdateInterval", 0);
		completionPercentageAlmost = data.GetFloat("completionPercentageAlmost", 0f);
		companionNotCancelableUntil = data.GetInt("companionNotCancelableUntil", 0);
		colorLimiterCompanionMovesActive = data.GetInt("colorLimiterCompanionMovesActive", 0);
		matchoCompanionMovesActive = data.GetInt("matchoCompanionMovesActive", 0);
		companionReminderArrowMovesAmount = data.GetInt("companionReminderArrowMovesAmount", 0);
		urlHockeyIOS = data.GetString("urlHockeyIOS", null);
		urlHockeyAndroid = data.GetString("urlHockeyAndroid", null);

		movesLeftWarning = data.GetInt("movesLeftWarning", 0);
		showRateUsAfterLevel = data.GetInt("showRateUsAfterLevel", 0);
		illegalMovesBeforeShowingHint = data.GetInt("illegalMovesBeforeShowingHint", 0);
		bombExplosions = data.GetInt("bombExplosions", 0);
		bombDestroysAllLayers = data.GetBoolean("bombDestroysAllLayers", false);
		requestBlockDurationLives = data.GetInt("requestBlockDurationLives", 0);
		requestBlockDurationInvite = data.GetInt("requestBlockDurationInvite", 0);
		requestBlockDurationSocial = data.GetInt("requestBlockDurationSocial", 0);
		boostSpeedupTime = data.GetInt("boostSpeedupTime", 0);

        levelPrecharge = data.GetFloat("levelPrecharge", 0f);
		prechargeFeatureIntroductionLevel = data.GetInt("prechargeFeatureIntroductionLevel", 0);
		
        try {
            this.prechargeFeature = EnumUtils.ParseEnum<PrechargeFeatureStatusId>(data.GetString("prechargeFeature", PrechargeFeatureStatusId.Disabled.ToString()));
		}
		catch {}

        this.energyRechargeTimeSeconds = data.GetInt("energyRechargeTimeSeconds", this.energyRechargeTimeSeconds);
        this.energyRechargeTimeSecondsAct = data.GetInt("energyRechargeTimeSecondsAct", this.energyRechargeTimeSecondsAct);
        this.maxEnergy = data.GetInt("maxEnergy", this.maxEnergy);
        this.maxEnergyFacebook = data.GetInt("maxEnergyFacebook", this.maxEnergyFacebook);
        this.replayRequiredEnergy = data.GetInt("replayRequiredEnergy", this.replayRequiredEnergy);
        this.useEnergySystem = data.GetBoolean("useEnergySystem", this.useEnergySystem);
        this.initialExtraEnergy = data.GetInt("initialExtraEnergy", this.initialExtraEnergy);
        this.acsWeightMatchable = data.GetFloat("acsWeightMatchable", this.acsWeightMatchable);
        this.acsWeightSwappable = data.GetFloat("acsWeightSwappable", this.acsWeightSwappable);
        this.emphasizeFacebookOnIntroScreen = data.GetBoolean("emphasizeFacebookOnIntroScreen", this.emphasizeFacebookOnIntroScreen);
		this.showLoginPopupAtWorldmap = data.GetBoolean("showLoginPopupAtWorldmap", this.showLoginPopupAtWorldmap);
		this.facebookRequestEnergyAmout = data.GetInt("facebookRequestEnergyAmout", facebookRequestEnergyAmout);
		this.energyAutoRefillAmount = data.GetInt("energyAutoRefillAmount", energyAutoRefillAmount);
		this.snakeMaxSteps  = data.GetInt("snakeMaxSteps", snakeMaxSteps);
		this.snakeStepDelay  = data.GetFloat("snakeStepDelay", snakeStepDelay);
		this.rotateCannonRandomly = data.GetBoolean ("rotateCannonRandomly", rotateCannonRandomly);
		this.avatar_skill_open_level = data.GetInt ("SkillunlockLevel", avatar_skill_open_level);
		this.gacha_pool_index_1 = data.GetInt ("gacha_normal", gacha_pool_index_1);
		this.gacha_pool_index_60 = data.GetInt ("gacha_60", gacha_pool_index_60);
		this.gacha_pool_open_60 = data.GetInt ("gacha_open_60", gacha_pool_open_60);
		this.gacha_pool_ticket = data.GetInt ("gacha_pool_ticket", gacha_pool_ticket);
		this.companionSkillFlyHeadFlag = data.GetInt ("companion_skill_head", companionSkillFlyHeadFlag);
		this.friend_send_heart_interval = data.GetInt ("friend_send_heart_interval", friend_send_heart_interval);
		this.friend_request_heart_interval = data.GetInt ("friend_request_heart_interval", friend_request_heart_interval);
		
		loadingDuration = data.GetFloat ("loadingDuration", 2.0f);

		#if UNITY_ANDROID && !UNITY_EDITOR
		minVersion = data.GetString("minVersion_Android", string.Empty);
		updateURL = data.GetString("updateURLAndroid",null);
		#else
		minVersion = data.GetString("minVersion_IOS", string.Empty);
		updateURL = data.GetString("updateURLIOS",null);
		#endif
		string lang = Language.SystemLanguageISOCode(Application.systemLanguage);
		
		if(lang == "jp") {
			rateUsURL = data.GetString("rateUsURLJp",null);
		}else{
			rateUsURL = data.GetString("rateUsURLEn",null);
		}

		skipAnim = data.GetBoolean("skipAnim", false);
		skipFlyBanner = data.GetBoolean ("skipFlyBanner", false);

		string forceToNextLevelStr = data.GetString ("forceToNextLevel", null);
		if (!string.IsNullOrEmpty (forceToNextLevelStr)) {
			string[] forceToNextLevelArray = forceToNextLevelStr.Split(',');
			foreach(string tStr in forceToNextLevelArray)
			{
				forceToNextLevel.Add(int.Parse(tStr));
			}
		}

		maxLevel = data.GetInt ("maxLevel", 0);
		sendHeartFriendPoint = data.GetInt ("sendHeartFriendPoint", 0);
		whiteList = data.GetString ("whiteList", whiteList);
		inviteUrlJP = data.GetString ("inviteUrlJP", string.Empty);
		inviteUrlEN = data.GetString ("inviteUrlEN", string.Empty);
		string _inviteGift = data.GetString ("inviteGift", null);
		if(!string.IsNullOrEmpty(_inviteGift))
		{
			string[] __inviteGift = _inviteGift.Split(',');

			foreach(string tid in __inviteGift)
			{
						
				if(!string.IsNullOrEmpty(tid))
				{
					inviteGift.Add(int.Parse(tid));
				}
				
			}
			

		}

		string _excludePreBuffID = data.GetString ("excludePreBuffID", null);
		if (!string.IsNullOrEmpty (_excludePreBuffID)) {
			string[] ex = _excludePreBuffID.Split(',');
			
			foreach(string s in ex)
			{
				
				if(!string.IsNullOrEmpty(s))
				{
					excludePreBuffID.Add(int.Parse(s));
				}
				
			}
			
		}

		string _preItemUnlock = data.GetString ("preItemUnlock", null);
		if (!string.IsNullOrEmpty (_preItemUnlock)) {
			string[] __preItemUnlock = _preItemUnlock.Split(',');
			
			foreach(string s in __preItemUnlock)
			{
				
				if(!string.IsNullOrEmpty(s))
				{
					preItemUnlock.Add(int.Parse(s));
				}
				
			}
			
		}
		twitterURL = data.GetString ("twitterURL", null);
		facebookURL = data.GetString ("facebookURL", null);
		lineURL = data.GetString ("lineURL", null);

		this.starPrice = data.GetFloat ("starPrice", this.starPrice);
		this.maxReceiveEnergy = data.GetInt ("maxReceiveEnergy", this.maxReceiveEnergy);
		this.oneTapReceiveMail = data.GetInt ("oneTapReceiveMail", this.oneTapReceiveMail);
		this.currency_law = data.GetInt ("currency_law", 0);
		this.lawA = data.GetString ("lawA", string.Empty);
		this.lawB = data.GetString ("lawB", string.Empty);
		this.isValmetiaFAQ = data.GetInt ("isValmetiaFAQ", 0);
		this.valmetiaFeedUrl = data.GetString ("valmetiaFeed", string.Empty);
		this.valmetiaFAQUrl = data.GetString ("valmetiaFAQ", string.Empty);
		this.officalAccout1 = data.GetString ("officalAccount1", string.Empty);
		this.officalAccout1_name = data.GetString ("officalAccount1_name", string.Empty);
		this.officalAccout1_star = data.GetInt ("officalAccount1_star", 0);
		this.officalAccout1_level = data.GetInt ("officalAccount1_level", 0);
		this.officalAccout1_avatar = data.GetInt ("officalAccount1_avatar", 1);
		this.officalAccout1_localMail = data.GetString ("officalAccount11_localmail", null);
		this.officalAccout2 = data.GetString ("officalAccount2", string.Empty);
		this.officalAccout2_name = data.GetString ("officalAccount2_name", string.Empty);
		this.officalAccout2_star = data.GetInt ("officalAccount2_star", 0);
		this.officalAccout2_level = data.GetInt ("officalAccount2_level", 0);
		this.officalAccout2_avatar = data.GetInt ("officalAccount2_avatar", 1);
		this.officalAccout2_localMail = data.GetString ("officalAccount2_localmail", null);

		this.ParseOfficialAccounts (data);
		this.gacha10_mail = data.GetString ("gacha10_mail", null);
		this.vedioAdTotalTimes = data.GetInt ("vedioAdTotalTimes", 4);
		this.vedioAdInterval = data.GetInt ("vedioAdInterval", 180) * 60 - 1;
		this.vedioAdRewardNum = data.GetInt ("vedioAdRewardNum", 1);
		this.pipeItemMoveDuration = data.GetFloat ("pipeItemMoveDuration", 0.5f);
		this.treasureBlood = data.GetInt ("treasureBlood", 10);
		this.treasureLevels = data.GetInt ("treasureLevels", 5);
		string tltemp = data.GetString ("newUserLocalMail1", string.Empty);
		if (!string.IsNullOrEmpty (tltemp)) {
			newUserLocalMails.Add(tltemp);
				}
		tltemp = data.GetString ("newUserLocalMail2", string.Empty);
		if (!string.IsNullOrEmpty (tltemp)) {
			newUserLocalMails.Add(tltemp);
		}
		tltemp = data.GetString ("newUserLocalMail3", string.Empty);
		if (!string.IsNullOrEmpty (tltemp)) {
			newUserLocalMails.Add(tltemp);
		}
		tltemp = data.GetString ("newUserLocalMail4", string.Empty);
		if (!string.IsNullOrEmpty (tltemp)) {
			newUserLocalMails.Add(tltemp);
		}
		tltemp = data.GetString ("newUserLocalMail5", string.Empty);
		if (!string.IsNullOrEmpty (tltemp)) {
			newUserLocalMails.Add(tltemp);
		}

		perEnergyRecoveryTime = data.GetInt ("perEnergy_RecoveryTime", 0);
		perBuyStepCount = data.GetString ("PerBuyStepCount", null).Split (',').ToArrayListConvert<string, int>();
		perStepNeedCurrency = data.GetString ("PerStepNeedCurrency", null).Split (',').ToArrayListConvert<string, int>();
		this.chargeNumRoundBomb = data.GetInt ("ChargeNum_RoundBomb", 0);
		this.chargeNumDoubleRoundBomb = data.GetInt ("ChargeNum_DoubleBomb", 0);
		this.chargeNumTriRoundBomb = data.GetInt ("ChargeNum_TriRoundBomb", 0);
		this.chargeNumLineBomb = data.GetInt ("ChargeNum_LineBomb", 0);
		this.chargeNumTriLineBomb = data.GetInt ("ChargeNum_TriLineBomb", 0);
		this.chargeNumStarBomb = data.GetInt ("ChargeNum_StarBomb", 0);

		maxOpenLevel = data.GetInt ("maxOpenLevel", 0);
		perMapLevelNumbs = data.GetInt ("perMapLevelNumbs", 0);
		this.eventMapUnlockLevel = data.GetInt("event_map_unlock_level", 0);
		this.avatarUnlockLevel = data.GetInt ("avatar_unlock_level", 0);
		this.puzzleUnlockLevel = data.GetInt ("puzzle_unlock_level", 0);
		this.storyUnlockLevel = data.GetInt ("story_unlock_level", 0);
		this.loginBonusUnlockLevel = data.GetInt ("loginbonus_unlock_level", 0);
		this.taskUnlockLevel = data.GetInt("taskUnlockLevel",0);
		this.skillReadyAudioInterval = data.GetInt ("skillReadyAudioInterval", 0);
		this.standbyAudioInterval = data.GetInt ("standbyAudioInterval", 0);
		this.canOpenTaskGetViewInTutorialLevel = data.GetInt ("canOpenTaskGetViewInTutorialLevel", 0);

		this.clearedLevelIDToEvaluate = data.GetInt ("ClearedLevelIDToEvaluate", 0);
		this.evaluateUrlAndroid = data.GetString ("EvaluateUrlAndroid", null);
		this.evaluateUrliOS = data.GetString ("EvaluateUrliOS", null);
		this.CompressionRatio = data.GetInt ("CompressionRatio", 70) * 0.01f;
	}


	private void ParseOfficialAccounts(JSONNode data)
	{
		string _officalAccouts = data.GetString ("OfficialAccounts", null);
		if (!string.IsNullOrEmpty (_officalAccouts)) {
			string[] __officalAccouts = _officalAccouts.Split(',');
			foreach(string s in __officalAccouts)
			{
				
				if(!string.IsNullOrEmpty(s))
				{
					officialAccouts.Add(s);
				}
				
			}
				}

		_officalAccouts = data.GetString ("OfficialAccount_names", null);
		if (!string.IsNullOrEmpty(_officalAccouts)) {
			string[] __officalAccouts = _officalAccouts.Split(',');
			foreach(string s in __officalAccouts)
			{
				
				if(!string.IsNullOrEmpty(s))
				{
					officialAccout_names.Add(s);
				}
				
			}

		}

		_officalAccouts = data.GetString ("OfficialAccount_avatars", null);
		if (!string.IsNullOrEmpty(_officalAccouts)) {
			string[] __officalAccouts = _officalAccouts.Split(',');
			foreach(string s in __officalAccouts)
			{
				
				if(!string.IsNullOrEmpty(s))
				{
					officialAccout_avatars.Add(int.Parse(s));
				}
				
			}
			
		}

		_officalAccouts = data.GetString ("OfficialAccount_levels", null);
		if (!string.IsNullOrEmpty(_officalAccouts)) {
			string[] __officalAccouts = _officalAccouts.Split(',');
			foreach(string s in __officalAccouts)
			{
				
				if(!string.IsNullOrEmpty(s))
				{
					officialAccout_levels.Add(int.Parse(s));
				}
				
			}
			
		}

		_officalAccouts = data.GetString ("OfficialAccount_stars", null);
		if (!string.IsNullOrEmpty(_officalAccouts)) {
			string[] __officalAccouts = _officalAccouts.Split(',');
			foreach(string s in __officalAccouts)
			{
				
				if(!string.IsNullOrEmpty(s))
				{
					officialAccout_stars.Add(int.Parse(s));
				}
				
			}
		}

		_officalAccouts = data.GetString ("OfficialAccount_localMails", null);
		if (!string.IsNullOrEmpty (_officalAccouts)) {
			string[] __officalAccouts = _officalAccouts.Split (',');
			foreach (string s in __officalAccouts) {
			
				if (!string.IsNullOrEmpty (s)) {
					officialAccouts_localMails.Add (s);
				}
			
			}
				}
	}

	public bool IsInWhiteList()
	{
		return true;
	}

	public int vedioAdTotalTimes { get; private set; }
	public int vedioAdInterval { get; private set; }
	public int vedioAdRewardNum { get; private set; }
	public float pipeItemMoveDuration { get; private set; }
	public int treasureBlood { get; private set; }
	public int treasureLevels { get; private set; }
	public List<string> newUserLocalMails { get; private set; }
	public float CompressionRatio { get; private set; }
	public int currency_law { get; private set; }
	public string lawA { get; private set; }
	public string lawB { get; private set; }
	public int isValmetiaFAQ { get; private set; }
	public string valmetiaFAQUrl { get; private set; }
	public string valmetiaFeedUrl { get; private set; }
	public string officalAccout1 { get; private set; }
	public string officalAccout1_name { get; private set; }
	public int officalAccout1_star { get; private set; }
	public int officalAccout1_level { get; private set; }
	public int officalAccout1_avatar { get; private set; }
	public string officalAccout1_localMail { get; private set; }
	public string officalAccout2 { get; private set; }
	public string officalAccout2_name { get; private set; }
	public int officalAccout2_star { get; private set; }
	public int officalAccout2_level { get; private set; }
	public int officalAccout2_avatar { get; private set; }
	public string officalAccout2_localMail { get; private set; }
	public List<string> officialAccouts { get; private set; }
	public List<string> officialAccout_names { get; private set; }
	public List<int> officialAccout_stars { get; private set; }
	public List<int> officialAccout_levels { get; private set; }
	public List<int> officialAccout_avatars { get; private set; }
	public List<string> officialAccouts_localMails { get; private set; }
	public string gacha10_mail { get; private set; }
	public List<int> inviteGift{ get; set; }
	public List<int> excludePreBuffID { get; set; }
	public List<int> preItemUnlock { get; set; }
	public int maxLevel { get; set; }
	public string whiteList { get; set; }
	public string inviteUrlJP { get; set; }
	public string inviteUrlEN { get; set; }
	public string twitterURL { get; set; }
	public string facebookURL { get ; set; }
	public string lineURL { get; set; }
	public float starPrice { get; set; }
	public int maxReceiveEnergy { get; set; }
	public int oneTapReceiveMail { get; set; }

	public int perEnergyRecoveryTime
	{ 
		get{
            if (ModelInstance.Instance != null) {
                var config = ModelInstance.Instance.activityConfigService;
                if (config != null) {
                    if (config.IsOpenedActivity(ActivityType.HeartUp)) {
                        return config.recoverEnergySeconds;
                    }
                }
            }
			return _perEnergyRecoveryTime;   
		} 
		private set {  _perEnergyRecoveryTime = value; }
	}
    public List<int> perBuyStepCount { get; private set; }
    public List<int> perStepNeedCurrency { get; private set; }

	public int chargeNumRoundBomb { get; private set; }

	public int chargeNumDoubleRoundBomb { get; private set; }

	public int chargeNumTriRoundBomb { get; private set; }

	public int chargeNumLineBomb { get; private set; }

	public int chargeNumTriLineBomb { get; private set; }

	public int chargeNumStarBomb { get; private set; }

    private int _perEnergyRecoveryTime = 1 * 60;

	public int maxOpenLevel { get; private set; }
	public int perMapLevelNumbs { get; private set; }
	public int avatarUnlockLevel { get; private set; }
	public int eventMapUnlockLevel { get; private set; }
	public int puzzleUnlockLevel { get; private set; }
	public int storyUnlockLevel { get; private set; }
	public int loginBonusUnlockLevel { get; private set; }
	public int taskUnlockLevel { get; private set; }
	public int skillReadyAudioInterval { get; private set; }
	public int standbyAudioInterval { get; private set; }
	public int canOpenTaskGetViewInTutorialLevel { get; private set; }
	public int clearedLevelIDToEvaluate{get;private set;}
	public string evaluateUrlAndroid{get;private set;}
	public string evaluateUrliOS{get;private set;}
}
}
