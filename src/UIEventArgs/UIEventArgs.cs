using System.Collections.Generic;
using UnityEngine;
using System;
using Alsanor.Hex4;
using calmefen;
using Entitas;
using calmefen.Base;

namespace UIEventArgs{
public class CheckEnergyDeduct : calmefen.Base.BaseEventArg
{
}

/// <summary>
/// Same level and item data as StartLevelArg, plus a delay in seconds before the start, 0.2 by
/// default.
/// </summary>
public class DelayStartLevelArg : calmefen.Base.BaseEventArg
{
	/// <summary>
	/// -1 means no level has been chosen yet.
	/// </summary>
	public float delaySecond = 0.2f;

	/// <summary>
	/// 当前选择开始游戏的关卡.
	/// </summary>
	/// <value>The current level index.</value>
	public int currentLevelIndex = -1;
	/// <summary>
	/// 客户端道具列表.
	/// </summary>
	public List<int> itemIDs = new List<int>();
    /// <summary>
    /// 客户端道具列表.
    /// </summary>
    public List<int> adItemIDs = new List<int>();
}

/// <summary>
/// 开始关卡.
/// </summary>
public class StartLevelArg : calmefen.Base.BaseEventArg
{
	/// <summary>
	/// 当前选择开始游戏的关卡.
	/// </summary>
	/// <value>The current level index.</value>
	public int currentLevelIndex = -1;
	/// <summary>
	/// 客户端道具列表.
	/// </summary>
	public List<int> itemIDs = new List<int>();
    /// <summary>
    /// 客户端道具列表.
    /// </summary>
    public List<int> adItemIDs = new List<int>();
}

/// <summary>
/// World map initial map index out of map.
/// </summary>
public class EventWorldMapOutOfMapIndexArg : calmefen.Base.BaseEventArg
{
}


/// <summary>
/// 显示商店道具的说明提示.
/// </summary>
public class EventShopItemTipsArg : calmefen.Base.BaseEventArg
{
}

/// <summary>
/// Auto-completion is on unless a sender turns it off.
/// </summary>
public class LoadLevelArg : calmefen.Base.BaseEventArg
{
	public bool shouldAutoCompleted = true;
}

/// <summary>
/// HUD顶部.
/// </summary>
public class TopBarArg : calmefen.Base.BaseEventArg
{
}
/// <summary>
/// HUD底部.
/// </summary>
public class BottomBarArg : calmefen.Base.BaseEventArg
{
}
/// <summary>
/// 关卡载入完成回调.
/// </summary>
public class LoadLevelCompleteArg : calmefen.Base.BaseEventArg
{
}


/// <summary>
/// 开始游戏.
/// </summary>
public class StartGameArg : calmefen.Base.BaseEventArg
{	
}

/// <summary>
/// 显示主界面.
/// </summary>
public class ShowHomeArg : calmefen.Base.BaseEventArg
{	
}

/// <summary>
/// 开关声音.
/// </summary>
public class CloseOpenSoundEffect
{
	/// <summary>
	/// These two switch classes do not derive from BaseEventArg, so they cannot be sent through the
	/// same event calls as the others.
	/// </summary>
	public bool IsOpen;
}

/// <summary>
/// 开关背景音乐.
/// </summary>
public class CloseOpenEnvironmentalMusic
{
	public bool IsOpen;
}

/// <summary>
/// 回到关卡编辑器
/// </summary>
public class GobackToLevelEditorArg:calmefen.Base.BaseEventArg
{
}

/// <summary>
/// GM命令-Win Level
/// </summary>
public class GMWinLevelArg : BaseEventArg
{
}

/// <summary>
/// Avar改变完成
/// </summary>
public class CompleteChangeAvatorArg:calmefen.Base.BaseEventArg
{
	
}

/// <summary>
/// 加入分数buff
/// </summary>
public class SetScoreBuffArg : calmefen.Base.BaseEventArg
{
	/// <summary>
	/// Stays 0 unless a sender sets a score bonus.
	/// </summary>
	public int scoreUp = 0;
}

/// <summary>
/// 刷新任务显示, isWin为是否胜利
/// </summary>
public class TaskRefshArg : BaseEventArg
{
	public bool isWin{get; set;}
}

/// <summary>
/// 完成任务获得物品
/// </summary>
public class CompleteGetItemTaskAwardArg: calmefen.Base.BaseEventArg
{
	public int itemId{get; set;}
}

/// <summary>
/// 完成获得任务
/// </summary>
public class ShareTaskArg: calmefen.Base.BaseEventArg
{
	public int taskId{get; set;}
	public bool isGetReward{get; set;}
}

/// <summary>
/// 完成任务获得物品
/// </summary>
public class CompleteGetItemTaskAward: BaseEventArg
{
	public int itemId{get; set;}
}

/// <summary>
/// 完成获得任务
/// </summary>
public class ShareTask: BaseEventArg
{
	public int taskId{get; set;}
	public bool isGetReward{get; set;}
}

/// <summary>
/// 刷新邮件view
/// </summary>
public class RefreshMailView : BaseEventArg
{
    public bool isFriendTab = false;
}

/// <summary>
/// 刷新Mapscreen中的邮箱的未读邮件数
/// </summary>
public class RefreshUnReadMailCountInMapScreen : BaseEventArg
{

}

/// <summary>
/// 刷新朋友页面
/// </summary>
public class RefreshFriendView : BaseEventArg
{

}

/// <summary>
/// 朋友查找结果
/// </summary>
public class FriendSearchDataArg : BaseEventArg
{
    /// <summary>
    /// Starts as SearchFail, so a result is only a success when it is set outright.
    /// </summary>
    public enum SearchResult
    {
        Success,
        SearchFail,//搜索失败
    }

    public SearchResult searchResult = SearchResult.SearchFail;
    public FriendData searchedData;
    public string inviteCode;
}

/// <summary>
/// 朋友加入结果
/// </summary>
public class FriendAddResultArg : BaseEventArg
{

    /// <summary>
    /// None is the default before any outcome is set.
    /// </summary>
    public enum FriendAddResult
    {
        None,//无状态
        Add_Self,//添加自己
        Has_Added,//已经添加
        Success,
    }
    public FriendAddResult result;
    public string inviteCode;
    public string name;
}

/// <summary>
/// 好友热度栏
/// </summary>
public class FriendRefreshGiveHeart:calmefen.Base.BaseEventArg
{

}

/// <summary>
/// 通知AvartView打开
/// </summary>
public class OpenAvartViewArg : calmefen.Base.BaseEventArg
{
    public enum OpenType
    {
        Menue,
        LevelStart
    }

    public OpenType openType;
}

/// <summary>
/// 刷新列表
/// </summary>
public class RefreshAchievementListArg : BaseEventArg
{
	/// <summary>
	/// 0 means no single achievement was claimed; an empty id list is read by
	/// OnAchievementDataRefresh's senders as refresh everything.
	/// </summary>
	public int getAchievementId = 0;
	public List<int> onlyRefreshAchievementIDs = new List<int>();
}

/// <summary>
/// 通知更新可领取的数量
/// </summary>
public class RefreshAchievementCanGet : BaseEventArg
{
	public int clearNum { get; set; }
}

public class RefreshEventEntry : BaseEventArg
{
}

public class GMCommandAddStarArg : BaseEventArg
{
}

public class RefreshSettingViewArg : calmefen.Base.BaseEventArg
{

}

/// <summary>
/// 刷新facebook 是否登录 状态  参数 FacebookTool.HasLoggedInFacebook
/// </summary>
public class FacebookLoginStateChange : BaseEventArg
{
   
}

/// <summary>
/// 刷新FB相关view
/// </summary>
public class FacebookBaseInfoRefresh : calmefen.Base.BaseEventArg
{
    
}

/// <summary>
/// 强制更新InviteCode
/// </summary>
public class RefreshInviteCodeArg : calmefen.Base.BaseEventArg
{
    
}

    //关卡目标完成
    public class LevelTargetFlyComplteArg : calmefen.Base.BaseEventArg
    {
        public string viewName { get; set; }
        public GameObject gameObj { get; set; }
        public string eventName { get; set; }
    }

	public class RequestShowVictoryRankViewArg : calmefen.Base.BaseEventArg
	{
	}

	public class RefreshVictoryRankListArg : calmefen.Base.BaseEventArg
	{
		public List<LevelRankData> rankDatas = new List<LevelRankData>();
	}

	/// <summary>
	/// 教学：步骤改变.
	/// </summary>
	public class TutorialStepChangedArg : BaseEventArg
	{
		/// <summary>
		/// 步骤信息.
		/// </summary>
		public UITutorialConfig.UITutorialStepInform stepInfo;
	}

	/// <summary>
	/// 播放道具飞行效果.
	/// </summary>
	public class PlayItemFlyAnimation : BaseEventArg
	{
		/// <summary>
		/// 飞行动画从这里开始飞.
		/// </summary>
		/// <value>The source target.</value>
		public GameObject sourceTarget;
		/// <summary>
		/// 飞行动画从这里飞到了.
		/// </summary>
		/// <value>The destination target.</value>
		public GameObject destinationTarget;
		/// <summary>
		/// 动画播放完成时收到的回调.
		/// </summary>
		/// <value>The on fly end call back.</value>
		public Action onFlyEndCallBack;
		/// <summary>
		/// 当动画播放完成时，播放的声音ID
		/// </summary>
		public AudioId audioIDWhenFlyEnd = AudioId.Default;
	}

	/// <summary>
	/// 从外面设置当前的选择的AvatarItemView.
	/// </summary>
	public class SetCurrentSelectAvatarArg:calmefen.Base.BaseEventArg
	{
		public AvatarItemView_UGUI avatarItemView;
	}

	/// <summary>
	/// 门户网站要求每次启动的时候都要显示. 
	/// 但是点击次数要有限制. 要不然玩家没办法点击开始游戏
	/// </summary>
	public class DelayShowIntroInfo:calmefen.Base.BaseEventArg
	{
		
	}

	/// <summary>
	/// 试玩关切换到正式关的时候才会触发.
	/// </summary>
	public class TermsViewCloseArg:calmefen.Base.BaseEventArg
	{
		
	}

	public class OpeningMovieViewArg:calmefen.Base.BaseEventArg
	{
		public bool isFirstOpen = true;
	}
	
	public class VictorySpineCompletedArg:calmefen.Base.BaseEventArg
	{
		
	}

	/// <summary>
	/// -1 for the target rolls back to the previous progress; -1 for the level to open means none
	/// is opened.
	/// </summary>
	public class PlayMapLevelFriendProgressMoveActionArg : calmefen.Base.BaseEventArg
	{
		/// <summary>
		/// 为-1的时候, 回滚到上一次的进度
		/// </summary>
		public int targetLevelID = -1;
		/// <summary>
		/// 当动作播放结束的时候, 会开启这个关卡.不会触发LevelStart
		/// </summary>
		public int willOpenLevelIDWhenActionCompeted = -1;
	}

	public class SetMapScreenFriendLevelProgressArg : calmefen.Base.BaseEventArg
	{
		public List<int> levelIDs = new List<int>();

		/// <summary>
		/// Kept so the list can be filled by hand after building.
		/// </summary>
		public SetMapScreenFriendLevelProgressArg(){}

		/// <summary>
		/// Builds the common case of a single level id.
		/// </summary>
		public SetMapScreenFriendLevelProgressArg(int levelID)
		{
			levelIDs.Clear();
			levelIDs.Add(levelID);
		}
	}

	public class RefreshMapScreenAllFriendLevelProgressArg : calmefen.Base.BaseEventArg
		{
	}

    
}
