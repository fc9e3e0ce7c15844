/*
 * Gathers game-wide limits, a board offset, ranking data keys and a UI layer enum as static
 * readonly values that cannot be reassigned after type initialization.
 */
using UnityEngine;

public class GlobalConstants
{
    public GlobalConstants()
    {
    }
    
    /// <summary>
    /// Built from a Vector2, which converts implicitly to a Vector3 with z set to 0, so the offset
    /// is (0.2, -0.5, 0).
    /// </summary>
    public static readonly Vector3 BOARD_OFFSET = new Vector2(0.2f, -0.5f);      // 副本场景 地图位置的偏移值(因为箱子的存在等)
    public static readonly int MAX_FRIEND_MAIL_COUNT = 99;                        // 朋友邮件的最大数量
    public static readonly int MAX_SYSTEM_MAIL_COUNT = 99;                        // 系统邮件的最大数量
    public static readonly int MAX_UNREAD_MAIL_COUNT = 99;                        // 未读邮件的提示数
    public static readonly int MAX_WORLD_MAP_UNREAD_MAIL_COUNT = 9;                  // 世界地图上，未读邮件显示的最大数字
    public static readonly int MAX_TREASURE_LEVEL_COUNT = 3;                        // 宝箱关一共的关卡数
    public static readonly int MAX_LEVLE_RANK_SHOW_COUNT = 5;                        // 关卡排行榜的最大数量
    public static readonly int MAX_LEVEL_STAR_COUNT = 3;                       //最大星数
    public static readonly int FIRST_BUY_DIAMOND_SHOP_ITEM_ID = 6;              // 商店 首充礼包的 道具ID

    public class LevelRankType
    {
        public LevelRankType() { }

        public static readonly string MainLevel = "main_levels_data";
        public static readonly string EventLevel = "event_levels_data";
        public static readonly string TreasureLevel = "treasure_levels_data";
    }

    public enum UILayers
    {
        /// <summary>
        /// Layers are numbered upward from 0, so comparing values puts Default below Middle and
        /// Middle below Top.
        /// </summary>
        Default = 0,
        Middle = 1,
        Top = 2,
    }
}
