using System.Collections.Generic;

/// <summary>
/// Level numbers are split into ranges: main levels below TREASURE_BASE_LEVEL (indexed directly
/// by LevelList), then treasure, event (activity), mini and test levels. Serial levels are the
/// event levels listed in SerialLevelConfig.
/// </summary>
public static class LevelType
{
    /// <summary>
    /// Normal and LevelType1 are other names of Main, Live another name of Activity.
    /// </summary>
    public enum TypeID
    {
        Main,
        Mini,
        Activity,
        Treasure,
        Test,
        Normal = Main,
        LevelType1 = Main,
        Live = Activity,
    }

    public const int TREASURE_BASE_LEVEL = 3000;
    public const int EVENT_BASE_LEVEL = 10000;
    private const int MINI_BASE_LEVEL = 50000;
    public const int TEST_BASE_LEVEL_START = 100000;

    public static bool IsMainLevel(int levelID)
    {
        return levelID >= 0 && levelID < TREASURE_BASE_LEVEL;
    }

    public static bool IsTreasureLevel(int levelID)
    {
        return levelID >= TREASURE_BASE_LEVEL && levelID < EVENT_BASE_LEVEL;
    }

    public static bool IsEventLevel(int levelID)
    {
        return levelID >= EVENT_BASE_LEVEL && levelID < MINI_BASE_LEVEL;
    }

    public static bool IsSerialLevel(int levelID)
    {
        if (!IsEventLevel(levelID))
        {
            return false;
        }
        IList<SerialLevelConfig.SerialLevelInfo> serials = SerialLevelConfig.GetAllserialInfo();
        for (int i = 0; i < serials.Count; i++)
        {
            if (serials[i].levels.Contains(levelID))
            {
                return true;
            }
        }
        return false;
    }

    public static TypeID GetLevelType(int levelID)
    {
        if (levelID >= TEST_BASE_LEVEL_START)
        {
            return TypeID.Test;
        }
        if (levelID >= MINI_BASE_LEVEL)
        {
            return TypeID.Mini;
        }
        if (IsEventLevel(levelID))
        {
            return TypeID.Activity;
        }
        if (IsTreasureLevel(levelID))
        {
            return TypeID.Treasure;
        }
        return TypeID.Main;
    }
}
