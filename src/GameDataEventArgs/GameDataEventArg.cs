/*
 * Declares event-argument classes, each deriving from BaseEventArg, that carry data for load
 * syncing, in-level props, shop purchases, social accounts, friends, energy, mails, achievements,
 * rewards and settings. Classes with no fields are signals whose meaning lies only in their type.
 * The others are plain public field bags that the sender fills before the event goes out. Fields
 * with initializers give a listener a known value when a sender leaves them alone; the rest keep
 * the language default of null, 0 or false.
 */
using calmefen.Base;

using System.Collections.Generic;
using Alsanor.Hex4;

namespace GameDataEventArgs
{

    /// <summary>
    //  读档流程10  【初始同步模型数据发现要注意的地方】
    /// </summary>
    public class InitialSyncDataArg : BaseEventArg
    {
        /// <summary>
        /// Empty constructor; this sync step is told apart from the 11-1 and 11-2 steps by type
        /// alone, since none of the three carries a field.
        /// </summary>
        public InitialSyncDataArg() { }
    }

    /// <summary>
    ///  读档流程11-1 【发起立即刷的要求 重刷一些表现】
    /// </summary>
    public class InitialSyncDataImediateArg : BaseEventArg
    {
        public InitialSyncDataImediateArg() { }
    }

    /// <summary>
    ///  读档流程11-2 【发起立即刷的要求 重刷一些表现】
    /// </summary>
    public class InitialSyncDataEndArg : BaseEventArg
    {
        public InitialSyncDataEndArg() { }
    }

    #region 道具

    //  关卡内购买道具
    public class LevelBuyPropArg : BaseEventArg
    {
        /// <summary>
        /// Both fields start at 0, so a sender that sets neither sends prop id 0 with a count of 0.
        /// </summary>
        public int propConfId = 0;                                 // 关卡内道具Prop_Conf表中的id
        public int propNum = 0;                                   // 道具数量
    }

    public class SaveTemporaryPropData : BaseEventArg
    {
        /// <summary>
        /// The three lists start as null, not empty, so a listener must check each one before
        /// iterating it.
        /// </summary>
        public List<int> useCurrencyPropData = null;
        public List<int> noUseCurrencyPropData = null;
        public List<int> useAdFreePropData = null;
    }

    //回退一个道具
    public class ReturnProp : BaseEventArg
    {
        /// <summary>
        /// Starts at -1, which is the value a listener sees when the sender sets no prop id.
        /// </summary>
        public int propID = -1;
    }
    //退回所有道具的临时数据
    public class ReturnAllProp : BaseEventArg
    {

    }
    public class ClearPropData : BaseEventArg
    {

    }

    //提交当前道具数据
    public class BuyPropSuccess : BaseEventArg
    {
        /// <summary>
        /// Null until the sender assigns it.
        /// </summary>
        public IItem item;         // 道具Conf表中的该ID下的所有信息
    }
    #endregion

    #region Shop

    // ★【开始购买商品】
    public class ShopBuyGoodsStartArg : BaseEventArg
    {
        public IshopItem shopItemInfo;       // 商店ID 【不一定是每一个道具只用一个ID 所以意思每次购买一个道具必须对应一个ID】
    }

    // ★【开始购买商品】
    public class ShopBuyGoodsArg : BaseEventArg
    {
        /// <summary>
        /// Same field as the start arg, so a listener tells the start phase from this one only by
        /// the arg's type.
        /// </summary>
        public IshopItem shopItemInfo;       // 商店ID 【不一定是每一个道具只用一个ID 所以意思每次购买一个道具必须对应一个ID】
    }

    // ★【结束购买商品】
    public class ShopBuyGoodsEndArg : BaseEventArg
    {
        /// <summary>
        /// Defaults to false, so an end arg sent without setting it reads as a failed purchase.
        /// </summary>
        public bool succeeded;      
    }
    
    // 商品刷新成功
    public class ShopGoodsRefreshOKArg : BaseEventArg
    {}   

    // 商品刷新出错
    public class ShopGoodsRefreshErrorArg : BaseEventArg
    {}   

    // 购买正在操作中
    public class ShopGoodsPurchaseInProgressArg : BaseEventArg
    {}  

    // 断开链接
    public class ShopGoodsDisconnectArg : BaseEventArg
    {}   

    // 交易失败
    public class ShopGoodsTransactionInvalidArg : BaseEventArg
    {
        /// <summary>
        /// Of the shop failure args, only this one and the two receipt args carry a transaction id;
        /// it is null unless set.
        /// </summary>
        public string transactionID;
    } 

    // 购买失败
    public class ShopGoodsPurchaseFailArg : BaseEventArg
    {}    

    // 验证失败
    public class ShopGoodsReceiptInvalidArg : BaseEventArg
    {
        public string transactionID;
    }      

    // 验证交易出错
    public class ShopGoodsReceiptErrorArg : BaseEventArg
    {
        public string transactionID;
    }       
    #endregion

    #region SocialAccount

    public class SocialAccountLoginArg : BaseEventArg
    {
        public SocialAccountLoginArg() { }
    }

    public class SocialAccountLogoutArg : BaseEventArg
    {
        public SocialAccountLogoutArg() { }
    }

    public class SocialIDConflictArg : BaseEventArg
    {
        /// <summary>
        /// Null unless set; the login, logout and resolved args carry nothing, so only a conflict
        /// brings data.
        /// </summary>
        public SocialConflictData socialConflictData;
    }

    public class SocialIDResolvedConflictArg : BaseEventArg
    {
        public SocialIDResolvedConflictArg() { }
    }
    #endregion

    //【玩家购买游戏步数】
    public class BuyGameStepArg : BaseEventArg
    {
        public int buyStepCount;    // 购买步数次数
        public int buyStepDiamondCost;  //购买步数所需的砖石数量
    }

    #region FriendData

    // 清除好友
    public class PrepareDeleteFriendArg : BaseEventArg
    {
        public string friendID;
    }

    // 搜索朋友
    public class SearchFriendArg : BaseEventArg
    {
        public string inviteCode;
    }

    // 添加好友
    public class AddFriendArg : BaseEventArg
    {
        public string inviteCode;
        public string name;
    }

    // 赠送体力
    public class GiveFriendEnergyArg : BaseEventArg
    {
        public string friendID;
    }

    // 索要体力
    public class AskFriendEnergyArg : BaseEventArg
    {
        /// <summary>
        /// Holds several friend ids at once, unlike the single friendID of the give and delete
        /// args; null unless set.
        /// </summary>
        public List<string> friendIDs;
    }
    #endregion

    #region Coin And Heart

    // 【礼包购买成功后的金币数量刷新】
    public class CurrencyCoinEnergyArg : BaseEventArg
    {
        public CurrencyCoinEnergyArg() { }
    }

    // 刷新爱心数据
    public class RefreshEnergyArg : BaseEventArg
    {
        public int time;        // 回复后的百分比
    }

    // 【领取邮件的单个奖励OK】
    public class ReceiveMailRewardArg : BaseEventArg
    {
        public MailData mailDataTarget;       // 有的是friend mail有的 system mail
    }

    // 能量自动恢复AutoRecoverEnergy
    public class EnergyAutoRecoveryArg : BaseEventArg
    { }

    #endregion

    #region Mails

    // 一键领取邮件的奖励OK
    public class OneKeyRceiveAllMailsRewardArg : BaseEventArg
    { 
        //是为了判断当前领取所有邮件的类型，避免外层的邮件按钮打开系统邮件一键领取的时候，让好友邮件这个界面刷新数据出问题
        //所以分成了两个参数
        public bool isFriendMail = true;
    }

    public class RefreshMailsDataArg : BaseEventArg
    {}

    // 【Refresh Friend Menu】
    public class RefreshFriendDataArg : BaseEventArg
    {}

    // 跨零点刷新数据
    public class DateChangeSaveArg : BaseEventArg
    {}
    #endregion

    #region Achievement
    public class AchievementGetArg : BaseEventArg 
    {
        public int achievementId;
    }

    public class AchievementSaveArg : BaseEventArg {}

    public class AchievementDataRefresh : BaseEventArg 
    {
        public Achievement.Achievement_Type achievementType;
        public int num;
        public bool isSetNum;

        /// <summary>
        /// 成就数据刷新的时候，将这里增加的类型的成就数据刷新
        /// </summary>
        public List<Achievement.Achievement_Type> onlyRefreshAchievementTypes = new List<Achievement.Achievement_Type>();

        /// <summary>
        /// Copies the three values into the fields, and isSetNum is false when omitted.
        /// onlyRefreshAchievementTypes comes from its field initializer under either constructor,
        /// so it starts as an empty list and is never null unless reassigned.
        /// </summary>
        public AchievementDataRefresh(Achievement.Achievement_Type achievementType, int num, bool isSetNum = false)
        {
            this.achievementType = achievementType;
            this.num = num;
            this.isSetNum = isSetNum;
        }

        /// <summary>
        /// Leaves achievementType at the enum's zero value, num at 0 and isSetNum false.
        /// </summary>
        public AchievementDataRefresh()
        {
        }
    }

    public class AchievementCheckCanGet : BaseEventArg{ }

    /// <summary>
    /// 刷新邀请朋友的数量用于成就
    /// </summary>
    public class AchievementRefreshInviteFriendsCount : BaseEventArg { }
    #endregion

    #region Reward
    //处理奖励
    public class RewardHandleArg : BaseEventArg
    {
		//奖励参数
		public RewardConfig.RewardInfo rewardInfo { get; set; }
        /// <summary>
        /// Null unless set, so a listener must check it before invoking.
        /// </summary>
        public System.Action callBack;
    }
    public class BaseRewardHandleArg : BaseEventArg
    {
        public int rewardID; 
        public RewardConfig.RewardType rewardType;
        public int rewardCount;
        /// <summary>
        /// param and itemName start empty rather than null, so a listener can read them without a
        /// null check.
        /// </summary>
        public string param = string.Empty;
        public int freeCount;
        /// <summary>
        /// This field and isFreeBuy both default to true, so a sender that leaves them alone sends
        /// true for both.
        /// </summary>
        public bool allowedOverEnergyLimit = true;
        
        /// <summary>
        /// 根据服务器计算体力的时间，判断是否免费得到体力
        /// </summary>
        /// <value></value>
        public bool isFreeBuy = true;

        /// <summary>
        /// 金币，钻石，就是显示在限时折扣的名字
        /// </summary>
        public string itemName = string.Empty;
    }
    #endregion

    //设置玩家名字
    public class SettingUserNameArg : BaseEventArg
    {
        public string name { get; set; }
    }

    //设置语言
    public class SettingLanguageArg : BaseEventArg
    {
        /// <summary>
        /// A Unity SystemLanguage value; if left unset, it holds the enum's zero value.
        /// </summary>
        public UnityEngine.SystemLanguage language { get; set; }
    }

    public class LevelFirstScore : BaseEventArg
    {

    }

    /// <summary>
    /// 解锁活动奖励，包含特殊活动，排位赛
    /// </summary>
    public class UnlockEventRewardArg : BaseEventArg
    {
        public EventRewardConfig.EventRewardInfo rewardInfo;
    }

    /// <summary>
    /// 任务分享成功事件，带上参数来添加需要分享的任务
    /// </summary>
    public class TaskShareSuccessArg : BaseEventArg
    {
        /// <summary>
        /// Starts at 0, which is the value listeners see when no task id is set.
        /// </summary>
        public int taskId = 0;
    }

    /// <summary>
    /// 刷新任务数据
    /// </summary>
    public class NewUnlockTaskDataRefreshArg : BaseEventArg
    {

    }

    // 当前选择的角色变化事件
    public class CurrentAvatarChangedArg : BaseEventArg
    {

    }

    // 游戏暂停 显示暂停界面
    public class GamePauseArg : BaseEventArg
    {

    }

    
    // 游戏 继续 按钮
    public class GameResumeArg : BaseEventArg
    {

    }

    /// <summary>
    /// 当签到出错后开启弹窗
    /// </summary>
    public class CheckContinousLoginBonusError : BaseEventArg
    {

    }

    /// <summary>
    /// 设置道具引导机制的延迟时间。
    /// </summary>
    public class SetInnerPropTutorialDelayTime : BaseEventArg
    {
        /// <summary>
        /// Defaults to 0 when the sender leaves it unset.
        /// </summary>
        public float delayTime;
    }

	/// <summary>
	///  刷新起点关卡进度条，其他窗口进度条的改变需要发送该操作（比如在排位赛中推进，和获取建造卡片）
	/// </summary>
		public class RefreshLevelProgressArg : BaseEventArg
	{
	}
}
