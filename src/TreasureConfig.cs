/*
 * Loads treasure level groups from JSON into one lazily created instance keyed by unlock level id.
 * The player's progress through a group is derived from the stars on its levels rather than from a
 * stored count. Progress is the length of the run of cleared levels starting at the group's first
 * level, checked against MAX_TREASURE_LEVEL_COUNT. The current-level helpers turn that count into
 * an index into the group's levels.
 */
using System.Collections.Generic;
using System;
using calmefen;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class TreasureConfig
{
    public class TreasureInfo
    {
        public int treasureID;
        public List<int> levels = new List<int>();
        public List<string> mails = new List<string>();
        public string clearedResource = string.Empty;
        public int requireStarsCount;
        public List<int> unlockAvatarsIDWhenCleared = new List<int>();
        public int unlockLevelID;
    }

    /// <summary>
    /// Keyed by unlockLevelID, not treasureID, because Update adds each row under its unlock_level.
    /// </summary>
    private Dictionary<int, TreasureInfo> _mapTreasureInfo = new Dictionary<int, TreasureInfo>();
    static private TreasureConfig _instance = null;

    public TreasureConfig()
    {
    }

    //根据关卡ID获取解锁关卡ID
    public static int GetUnlockLevelID(int levelID)
    {
        // Same scan as the serial config: returns 0 when no group has the level, and the last
        // match in enumeration order wins.
        int unlockLevelID = 0;
        foreach (var v in GetInstance()._mapTreasureInfo)
        {
            if (v.Value.levels.Contains(levelID))
            {
                unlockLevelID = v.Value.unlockLevelID;
            }
        }
        return unlockLevelID;
    }

    //获取宝箱总关卡信息
    public static TreasureInfo GetTreasureInfo(int unlockLevelID)
    {
        TreasureInfo levelInfo = null;
        if (!GetInstance()._mapTreasureInfo.TryGetValue(unlockLevelID, out levelInfo))
        {
            Log.Error("TreasureConfig GetTreasureInfo error: not find config by level id=" + unlockLevelID);
            return levelInfo;
        }
        return levelInfo;
    }

    //获取宝箱总关卡通关进度 通关的个数
    public static int GetClearedProgress(int unlockLevelID)
    {
        int progress = 0;

		// !!!!! 注意，每次通过宝箱通关都计算进度 并从第一个宝箱关开始 所以从配置表里拿宝箱的关卡信息
        TreasureInfo treasureInfo = GetTreasureInfo(unlockLevelID);
        if (treasureInfo == null)
        {
            return progress;
        }
        // Stops at the first uncleared level, so cleared, uncleared, cleared gives 1, and later
        // clears do not count.
        for (int i = 0; i < treasureInfo.levels.Count; i++)
        {
            if (!IsClearedTreasureLevel(treasureInfo.levels[i]))
            {
                break;
            }
            progress = i + 1;
        }
        // A group whose first four or more levels are all cleared throws NotSupportedException
        // instead of returning a count above 3.
        if (progress < 0 || progress > GlobalConstants.MAX_TREASURE_LEVEL_COUNT)
        {
            throw new System.NotSupportedException("not support progress=" + progress);
        }
        return progress;
    }

    //获取当前进度 (已通关个数+1 不能超过3) ，当前进度可能不存在。
    public static int GetCurrentProgress(int unlockLevelID)
    {
        int clearedProgress = GetClearedProgress(unlockLevelID);
        // Cleared 2 gives 3, and cleared 3 gives min(4, 3) = 3, so the value never exceeds 3.
        return Math.Min((clearedProgress + 1), GlobalConstants.MAX_TREASURE_LEVEL_COUNT);
    }

    //获取未通关的宝箱关卡
    public static int GetCurrentTreasureLevel(int unlockLevelID)
    {
        int currentTreasureLevel = -1;
        int clearProgress = GetClearedProgress(unlockLevelID);
        // When all three levels are cleared, the index is held at 2, so the last level is returned
        // again: levels a, b, c with count 3 give c. The group must exist and hold enough levels
        // for the index.
        if (clearProgress >= GlobalConstants.MAX_TREASURE_LEVEL_COUNT)
        {
            clearProgress = GlobalConstants.MAX_TREASURE_LEVEL_COUNT - 1;
        }
        TreasureInfo treasureInfo = GetTreasureInfo(unlockLevelID);
        currentTreasureLevel = treasureInfo.levels[clearProgress];
        return currentTreasureLevel;
    }

    //获取全部宝箱关卡信息
    public static IList<TreasureInfo> GetAllTreasureInfo()
    {
        var list = new List<TreasureInfo>();
        var instance = GetInstance();
        foreach (var one in instance._mapTreasureInfo)
        {
            list.Add(one.Value);
        }
        return list;
    }

    public void Update(JSONNode node)
    {
        _mapTreasureInfo.Clear();
        var contents = node.GetCollection("content");
        _mapTreasureInfo.Clear();
        for (int i = 0; i < contents.Count; i++)
        {
            var info = new TreasureInfo();
            info.treasureID = contents[i]["treasure_id"].ToString().ToInt(0, true);
            string[] tempLevels = contents[i]["levels"].ToString().Split(',');
            for (int j = 0; j < tempLevels.Length; j++)
            {
                if (!string.IsNullOrEmpty(tempLevels[j]))
                {
                    info.levels.Add(tempLevels[j].ToInt(0, true));
                }
            }
            info.mails = contents[i]["mail"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToArrayList();
            info.clearedResource = contents[i]["cleared_resource"].ToString();
            info.requireStarsCount = contents[i]["stars"].ToString().ToInt(0, true);
            info.unlockLevelID = contents[i]["unlock_level"].ToString().ToInt(0, true);
            info.unlockAvatarsIDWhenCleared = contents[i]["unlock_avatar"].ToString().Split(",").ToArrayListConvert<string, int>();
            // Add throws ArgumentException if two rows share an unlock_level.
            _mapTreasureInfo.Add(info.unlockLevelID, info);
        }
    }

    static private bool IsClearedTreasureLevel(int levelID)
    {
        // Cleared means the level data exists and has more than zero stars.
        LevelData levelData = ModelInstance.Instance.user.GetLevelData(levelID);
        return levelData != null ? levelData.star > 0 : false;
    }

    static public TreasureConfig GetInstance()
    {
        if (_instance == null)
        {
            // The instance is created on the first call and kept after that; Update fills it.
            _instance = new TreasureConfig();
        }
        return _instance;
    }
}
