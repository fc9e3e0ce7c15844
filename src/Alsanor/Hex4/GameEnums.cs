/*
 * Game-wide enumerations for activities, audio cues, boosts, buffs, build environments, character
 * and companion states, colors and cost kinds. Several enums fix explicit numeric values, some
 * leave gaps, and two declare aliases that share value 0, so numeric casts and defaults need care
 * wherever these values are stored or compared.
 */
namespace Alsanor.Hex4
{
    /// <summary>
    /// Values are explicit and non-contiguous (8, 9, 12–14, 17–19 and 25–29 are unused, and
    /// SaleShop jumps to 208); casting an unlisted int still succeeds but yields an undeclared
    /// value, for which Enum.IsDefined returns false.
    /// </summary>
    public enum ActivityType
    {
        None = 0,
        DiscountStartItem = 1,
        DiscountLevelItem = 2,
        HeartUp = 3,
        LevelScoreUp = 4,
        LevelCoinUp = 5,
        LevelMoveUp = 6,
        SkillChargeSpeedUp = 7,
        EventMap_1 = 10,
        EventMap_2 = 11,
        ComingSoonEventMap_1 = 15,
        ComingSoonEventMap_2 = 16,
        LoginBonus = 20,
        LoginBonus_1 = 21,
        LoginBonus_2 = 22,
        LoginBonus_3 = 23,
        LoginBonus_4 = 24,
        LimitTimeAchievement = 30,
        DiamondExtraBuy = 31,
        AvatarTrial = 32,
        AvatarPromotion = 33,
        AvatarReward = 34,
        AvatarAddon = 35,
        BuffTimes = 36,
        ManyDiscount = 37,
        SaleShop = 208,
    }

    /// <summary>
    /// None is 0, so an unset ArrowPostion field reads as None.
    /// </summary>
    public enum ArrowPostion
    {
        None,
        Companion,
        Boost1,
        Boost2,
        Boost3,
    }

    /// <summary>
    /// Default is pinned to -1 and BGMLight to 0; every later member counts up by one in
    /// declaration order (Swap is 4, Match 5), so inserting or reordering members shifts every
    /// stored value after it.
    /// </summary>
    public enum AudioId
    {
        Default = -1,
        BGMLight = 0,
        BGMDark,
        GameBGMLight,
        GameBGMDark,
        Swap,
        Match,
        Cascade1,
        Cascade2,
        Cascade3,
        Cascade4,
        Cascade5,
        CreateBomb,
        CreateBullet,
        CreateDoubleBomb,
        CreateTripleBomb,
        CreateBulletStar,
        CreateTripleLine,
        CreateRainbow,
        Bomb,
        Bullet,
        Doublebomb,
        TripleBomb,
        BulletStar,
        TripleLine,
        Rainbow,
        RemoveCage,
        RemoveBackground,
        RemoveFishCan,
        RemoveCloud,
        RemoveDirt,
        GrowDirt,
        CollectBrooch,
        SkillFull,
        UseSkill,
        FinishLevel,
        BonusTime,
        DefeatLevel,
        WinLevel,
        BuyStep,
        VictoryStar1,
        VictoryStar2,
        VictoryStar3,
        Stamp,
        TaskComplete,
        PageTurning,
        NeutralButton,
        PositiveButton,
        MailGet,
        TreasureBoxLocked,
        ThemeChanging,
        ClickIcon,
        OperationFailed,
        SelectProp,
        UnlockProp,
        AddFriend,
        PreGame,
        PipeMove,
        GameUseProp1,
        GameUseProp2,
        GameUseProp3,
        GameUseProp4,
        BossHit1,
        BossHit2,
        BossHit3,
        GetShopProps,
        DoubleRainbow,
        flyBridBomb,
        clearScore1,
        clearScore2,
        clearScore3,
        RemoveJail,
        RemoveBrick,
    }

    /// <summary>
    /// NotAuthenticated is 0 and therefore the starting default.
    /// </summary>
    public enum AuthState
    {
        NotAuthenticated,
        Authenticating,
        Authenticated,
    }

    /// <summary>
    /// None starts at 100 and later members follow from it (TileClear 101, Hailstorm 102);
    /// default(BoostType) is 0, which matches no member, not None.
    /// </summary>
    public enum BoostType
    {
        None = 100,
        TileClear,
        Hailstorm,
        ItemSwap,
        GemSort,
        CompanionCharge,
        ColorChanger,
        ColorCollect,
        InstaBomb,
        Magneto,
        ColumnBurster,
        ColorLimiter,
        Matcho,
        StarDroid,
        BombClassic,
        RowBurster,
        Snake,
        S_ActivateBomb,
        S_ReplaceBomb,
        S_ReplaceBomb_R3_S3,
        S_ActovateDoubleBomb,
        S_ReplaceDoubleBomb,
        S_ActivateLine,
        S_ReplaceLine,
        S_ReplaceLine_S3,
        S_ActivateCrossLine,
        S_ReplaceCrossLine,
        S_ReplaceTriLine,
        S_ReplaceRainBomb,
        S_ReplaceRainBomb_R,
        S_ReplaceCliber,
        S_ActivateForceBomb,
        S_ActivateForceRowBullet,
        ActivateRocket,
        S_ActivateCannon_R,
        S_ReplaceLine_RS,
        DissolveViral,
        DissolveDirt,
        ActivateCannon,
        DissolveCage,
        ActivateBomb,
        ChangeAllColor,
    }

    /// <summary>
    /// Explicit values with gaps (1–9, 12–19, 21–29 and 31–39 are unused); the numbers, not
    /// declaration order, define each member.
    /// </summary>
    public enum BuffTypeID
    {
        None = 0,
        ADD_MOVE = 10,
        ADD_SCORE = 11,
        INIT_BOMB = 20,
        ADD_BOSS_HURT = 30,
        ADD_SKILL_CHARGE = 40,
        INIT_SKILL_CHARGE = 41,
        COLOR_ADD_SCORE = 42,
        BOMB_ADD_SCORE = 43,
        BLOCK_ADD_SCORE = 44,
        COLOR_CHARGE = 45,
        BOMB_CHARGE = 46,
        BLOCK_CHARGE = 47,
        COMBO_BOMB = 48,
        REMOVE4_BOMB = 49,
        COLOR_BOMB = 50,
        BLOCK_BOMB = 51,
        MINI_INIT_BOMB = 52,
        COLOR_RANDOM_BOMB = 53,
        BOSS_DEFEAT_ADD_SCORE = 54,
        BOSS_STUNNED_DAMAGE = 55,
        BOSS_HIT_CHARGE = 56,
        BOSS_STUNNED_CHARGE = 57,
        BOSS_BOMB_STUNNED_MORE = 58,
        BOSS_REMOVE4_STUNNED_MORE = 59,
        FREEZE_MOVE_BY_COMBO = 60,
        FREEZE_MOVE_AT_START = 61,
        FREEZE_MOVE_BY_COMPANION_SKILL = 62,
        FREEZE_MOVE_BY_COLOR = 63,
        FREEZE_MOVE_BY_BLOCK = 64,
        FREE_BOOST = 65,
        BOSS_STUNNED_AT_START = 66,
        BOSS_DAMAGE_AT_START = 67,
        BLOCK_RANDOM_BOMB = 68,
        INIT_ADD_SKILL_CHARGE = 69,
        COMPANION_ADD_SCORE = 70,
        ADD_ALL_NORMAL_SCORE = 71,
    }

    /// <summary>
    /// Zero is an alias of Unknown; both are 0 and compare equal, and ToString on 0 may return
    /// either name.
    /// </summary>
    public enum BuildEnvironmentTypeId
    {
        Unknown,
        CI,
        Staging,
        Production,
        Zero = Unknown,
    }

    public enum CharacterPosition
    {
        off,
        bottom,
        middle,
        top,
    }

    /// <summary>
    /// The lowercase names are the exact strings ToString returns, for example boost_launch.
    /// </summary>
    public enum CharacterState
    {
        idle,
        idle_50,
        idle_75,
        loaded,
        boost_launch,
    }

    /// <summary>
    /// Color0–Color5 take 0–5, so None is 6 and Random 7; default(ColorId) is Color0, not None.
    /// </summary>
    public enum ColorId
    {
        Color0,
        Color1,
        Color2,
        Color3,
        Color4,
        Color5,
        None,
        Random,
    }

    public enum CompanionInputType
    {
        Tap,
        Swap,
    }

    /// <summary>
    /// Uninitialized aliases None (both 0), which is also the default value.
    /// </summary>
    public enum CompanionState
    {
        None,
        Charging,
        Ready,
        Activated,
        Running,
        Disable,
        Uninitialized = None,
    }

    /// <summary>
    /// Gem is 0, so an unset CostType reads as Gem.
    /// </summary>
    public enum CostType
    {
        Gem,
        Coin,
        RMB,
    }
}
