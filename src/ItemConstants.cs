/*
 * Maps prop ids, prop effect kinds and resource path prefixes used to load item art and prefabs.
 * ItemEffectPrefabMap holds one prefab path for each of the ten effect values, and AddStep and
 * ActivityAddStep share the same path. ItemImageFlyAniamtionMap maps five image names back to
 * effects, so a lookup for any other name must use TryGetValue or ContainsKey to avoid
 * KeyNotFoundException. Both maps are static fields that are not readonly, and every caller shares
 * them.
 */
using System.Collections.Generic;

public class ItemConstants
{
    public enum ITEM_EFFECT_ID
    {
        /// <summary>
        /// Effect values start at 0 while the prop ids below start at 1, so for the first eight
        /// each id is its effect value plus one, e.g. RandomBomb is 0 and ITEM_ID_RANDOMBOMB is 1.
        /// CompositeItems has no matching id, and ActivityAddStep and ITEM_ACTIVITY_ADDSTEP are
        /// both 9.
        /// </summary>
        RandomBomb = 0,
        ChargeSkill = 1,
        AddStep = 2,
        AddScore = 3,
        TileClear = 4,
        ActivateRocket = 5,
        Magneto = 6,
        ChangeAllColor = 7,
        CompositeItems = 8, // 五合一金锤子
		ActivityAddStep = 9,    // G37 活动 加步数道具 独立出来
    }

    public const int ITEM_TYPE_START = 1; //开局道具道具类型
    public const int ITEM_TYPE_LEVEL = 2;  //关卡内道具类型

    //道具ID
    public const int ITEM_ID_RANDOMBOMB = 1;      // 随机炸弹
    public const int ITEM_ID_CHARGESKILL = 2;      // 充满 能量条
    public const int ITEM_ID_ADDSTEP = 3;      // 加3步
    public const int ITEM_ID_ADDSCORE = 4;      // 加1000分
    public const int ITEM_ID_TILECLEAR = 5;      // 清空5个不可移除的砖块
    public const int ITEM_ID_ACTIVATEROCKET = 6;      // 激活火箭
    public const int ITEM_ID_MAGNETO = 7;      // 磁力
    public const int ITEM_ID_CHANGEALLCOLOR = 8;     // 重新排列
    public const int ITEM_ACTIVITY_ADDSTEP = 9;      //活动专用加3步


    //道具图片路径前缀 和 后缀
    public const string PROPS_ICON_PATH = "Lorvovia/ItemImage/";

    //过关条件图片路径
    public const string PASS_LEVEL_CONDITION_ICO_PATH = "Lorvovia/ObjectiveIcon/";

    //商店标题路径
    public const string SHOP_TiTLES_PATH = "Lorvovia/ShopTitles/";

    //角色形象信息
    public const string AVATAR_PREFABLE_PATH = "Lorvovia/Avatar/AvatarPrefable/";
    /// <summary>
    /// Prefab, icon and background art for avatars sit under three sibling folders, and each folder
    /// has its own constant.
    /// </summary>
    public const string AVATAR_ICO_PAHT = "Lorvovia/Avatar/AvatarIcon/";
    public const string AVATAR_ICON_BG_PATH = "Lorvovia/Avatar/AvatarBackground/";

    //世界地图每日任务图片路径
    public const string Task_ICO_PATH = "Lorvovia/Task/";

    /// <summary>
    /// Every path prefix ends in a slash, so a file name is appended directly, e.g.
    /// UTIL_PREFAB_PATH followed by a name gives Prefabs/Util/ and then that name.
    /// </summary>
    public const string UTIL_PREFAB_PATH = "Prefabs/Util/";
    public const string MAP_PATH = "Prefabs/UI/UGUI/map/";
    public const string HEAD_ICON_PATH = "Lorvovia/HeadIcons/";
    /// <summary>
    /// Spine prefabs for picture books sit inside the PictureBooks folder, a separate tree from
    /// SPINE_PATH.
    /// </summary>
    public const string PICTURE_BOOK_PATH = "Lorvovia/PictureBooks/Spine_Prefab/";
    public const string SPINE_PATH = "Lorvovia/Animations/Spine/";
    public const string ANIMATION_PATH = "Lorvovia/Animations/";
    public const string TREASURE_BOX_PATH = "Lorvovia/TreasureLevel/";
    public const string SERIAL_LEVEL_PATH = "Lorvovia/SerialLevel/";
    public const string PREFABS_PATH = "Lorvovia/Prefabs/";

    //demo风格的路径
    //道具效果Prefab的名称
    public static Dictionary<ITEM_EFFECT_ID, string> ItemEffectPrefabMap = new Dictionary<ITEM_EFFECT_ID, string>() {
        { ItemConstants.ITEM_EFFECT_ID.RandomBomb,        "Lorvovia/ItemEffect/stage_puzzle_item_box" },
        { ItemConstants.ITEM_EFFECT_ID.AddScore,          "Lorvovia/ItemEffect/stage_puzzle_item_sand" },
        { ItemConstants.ITEM_EFFECT_ID.AddStep,           "Lorvovia/ItemEffect/stage_puzzle_item_3up" },
        { ItemConstants.ITEM_EFFECT_ID.ChargeSkill,       "Lorvovia/ItemEffect/stage_puzzle_item_ready_UI_drink" },
        { ItemConstants.ITEM_EFFECT_ID.TileClear,         "Lorvovia/ItemEffect/stage_puzzle_item_ready_UI_arrow" },
        { ItemConstants.ITEM_EFFECT_ID.Magneto,           "Lorvovia/ItemEffect/stage_puzzle_item_ready_UI_magnet" },
        { ItemConstants.ITEM_EFFECT_ID.ChangeAllColor,    "Lorvovia/ItemEffect/stage_puzzle_item_paint" },
        { ItemConstants.ITEM_EFFECT_ID.ActivateRocket,    "Lorvovia/ItemEffect/stage_puzzle_item_quoits" },
        { ItemConstants.ITEM_EFFECT_ID.CompositeItems,    "Lorvovia/ItemEffect/stage_puzzle_item_etc" },
        { ItemConstants.ITEM_EFFECT_ID.ActivityAddStep,    "Lorvovia/ItemEffect/stage_puzzle_item_3up" },     //活动增加步数，改变道具的图片
    };

    //PropBoardImg中的道具图片名和道具效果枚举的映射关系
    public static Dictionary<string, ItemConstants.ITEM_EFFECT_ID> ItemImageFlyAniamtionMap = new Dictionary<string, ITEM_EFFECT_ID>()
    {
        { "item_bomb",          ITEM_EFFECT_ID.RandomBomb },
        { "item_score",         ITEM_EFFECT_ID.AddScore },
        { "item_step",          ITEM_EFFECT_ID.AddStep },
        { "activity_step",          ITEM_EFFECT_ID.ActivityAddStep },
        { "item_fullskill",     ITEM_EFFECT_ID.ChargeSkill }, 
    };
}
