using calmefen.Base;
using UnityEngine;
using Alsanor.Hex4;

namespace GamingEventArgs
{
    public class DelayCheckTutorialArg : BaseEventArg
    {}

    public class DissolveGameItemArg : BaseEventArg
    {
        public float progress; 
        /// <summary>
        /// Defaults to ColorId.None for items with no color.
        /// </summary>
        public ItemTypeId itemType;
        public ColorId colorId = ColorId.None;
        public Vector3 viewPosition;  
        /// <summary>
        /// Identifies which created item is dissolving.
        /// </summary>
        public ulong creationIndex; 
        public float delayTime;   
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public class QuitLevelArg : BaseEventArg
    {
        /// <summary>
        ///  退出进入 是否自动开始下一次游戏 （第三个季节：连通关卡用到）
        /// </summary>
        /// <value></value>
        public bool isAutoStartNextLevel;
    }

    /// <summary>
    /// 退出AutoEliminateGame
    /// </summary>
    public class QuitLevelOopArg : BaseEventArg
    {
        /// <summary>
        ///  退出进入 是否自动开始下一次游戏 （第三个季节：连通关卡用到）
        /// </summary>
        /// <value></value>
        public bool isAutoStartNextLevel;
    }


    /// <summary>
    /// 初始化游戏
    /// </summary>
    public class RestartGameArg : BaseEventArg
    {}

    /// <summary>
    /// Separate from GameDataEventArgs.GamePauseArg; the two are distinct types.
    /// </summary>
    public class GamePauseArg : BaseEventArg
	{}

    public class GamePauseResumeGoOnArg : BaseEventArg
	{}
    
    /// <summary>
    /// 释放大招
    /// </summary>
    public class ReleaseSkillArg : BaseEventArg
    {}

    /// <summary>
    /// 自动释放
    /// </summary>
    public class ComfirmAutoReleaseSkillArg : BaseEventArg
    {
        /// <summary>
        /// -1 means no index chosen.
        /// </summary>
        public int index = -1;
    }
    
    /// <summary>
    /// 取消释放大招
    /// </summary>
    public class CancelReleaseSkillArg : BaseEventArg
    {}

    /// <summary>
    /// 完成大招动画释放
    /// </summary>
    public class CompleteReleaseSkillArg : BaseEventArg
    {
        public bool isSuccess = true;
    }

    /// <summary>
    /// 显示电光线飞向目标的动画
    /// </summary>
    public class SkillShootingAnimArg : BaseEventArg
    {
        public Vector3 targetWorldPos;
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    public class InnerLevelUsePropArg : BaseEventArg
    {
        /// <summary>
        /// Item IDs as in ItemConstants; for most items the ID is fixed only after a successful
        /// use.
        /// </summary>
        public int propId = 0;              // 1：随机炸弹  其他只有在释放成功后才能确定 2：充满大招 3：5步 4：加分 5：清除5个箱子 6：随机火箭 7：磁力（初级） 8：两两配对(大招)消除目前场上的所有道具 ps：用使用道具的时候传入
    }
    /// <summary>
    /// 自动使用道具
    /// </summary>
    public class InnterLevelComfirmAutoUsePropArg : BaseEventArg
    {}

    /// <summary>
    /// 取消释放道具
    /// </summary>
    public class InnerLevelCancelUsePropArg : BaseEventArg
    {}

    /// <summary>
    /// 完成道具释放动画
    /// </summary>
    public class InnerLevelCompleteUsePropArg : BaseEventArg
    {
        /// <summary>
        /// Uses the same ID meaning as InnerLevelUsePropArg.propId.
        /// </summary>
        public int propId = 0;              // 1：随机炸弹  其他只有在释放成功后才能确定 2：充满大招 3：5步 4：加分 5：清除5个箱子 6：随机火箭 7：磁力（初级） 8：两两配对(大招)消除目前场上的所有道具 ps：用使用道具的时候传入
        public bool isSuccess = true;
    }

    /// <summary>
    /// 刷新道具
    /// </summary>
    public class RefshPropArg : BaseEventArg
	{}
    public class RefshInnerPropArg : BaseEventArg
    {}

    /// <summary> 
    /// 显示大招动画
    /// </summary>
    public class EnergyStorageArg : BaseEventArg
	{
		/// <summary>
		/// percent is given alongside the raw values and is not derived from them here.
		/// </summary>
		public float percent;
		public float curStorage;
		public float maxStorage;
        public CompanionState currentState;
    }

    public class UpdateMovesEventArg : BaseEventArg
	{
		/// <summary>
		/// Moves left in the level.
		/// </summary>
		public int leftMoves = 0; 
	}

}
