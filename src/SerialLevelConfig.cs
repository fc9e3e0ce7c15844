/*
 * Loads serial level groups from the content rows of a JSON node into one lazily created instance
 * keyed by serial id. Static helpers find a group by serial id or by a level it contains. The
 * player's cleared count per group lives in user.serialProgress on ModelInstance.Instance, and
 * each helper that can write it then calls saveUser.Dispatch(false). Update must have filled the
 * instance from GetInstance before lookups find anything; with an empty map, the level searches
 * return 0 and GetSerialLevelInfo returns null.
 */
using System.Collections.Generic;
using System;
using calmefen;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

public class SerialLevelConfig
{
    public class SerialLevelInfo
    {
        public int serialID;
        public List<int> levels = new List<int>();
        public List<string> mails = new List<string>();
        public string readyResource = string.Empty;
        public List<string> clearedResources = new List<string>();
        public string allRewardsGetResource = string.Empty;
        public int unlockLevelID;
    }

    /// <summary>
    /// Keyed by serialID; Update adds rows with Add, so a repeated serial_id throws
    /// ArgumentException.
    /// </summary>
    private Dictionary<int, SerialLevelInfo> _mapSerialInfo = new Dictionary<int, SerialLevelInfo>();
    static private SerialLevelConfig _instance = null;

    public SerialLevelConfig()
    {
    }

    //根据关卡ID获取解锁关卡ID
    public static int GetUnlockLevelID(int levelID)
    {
        // Returns 0 when no group lists the level; if several groups do, the last one in the
        // dictionary's enumeration order wins.
        int unlockLevelID = 0;
        foreach (var v in GetInstance()._mapSerialInfo)
        {
            if (v.Value.levels.Contains(levelID))
            {
                unlockLevelID = v.Value.unlockLevelID;
            }
        }
        return unlockLevelID;
    }

    //根据关卡ID获取传奇关卡ID
    public static int GetSerialID(int levelID)
    {
        int serialID = 0;
        foreach (var v in GetInstance()._mapSerialInfo)
        {
            if (v.Value.levels.Contains(levelID))
            {
                serialID = v.Key;
            }
        }
        return serialID;
    }

    //根据传奇关卡 获取传奇关卡信息
    public static SerialLevelInfo GetSerialLevelInfo(int serialID)
    {
        SerialLevelInfo levelInfo = null;
        // An unknown id logs an error and returns null, so callers that read levels from the
        // result need the id to be configured.
        if (!GetInstance()._mapSerialInfo.TryGetValue(serialID, out levelInfo))
        {
            Log.Error("serialLevelConfig GetSerialLevelInfo error: not find config by level id=" + serialID);
            return levelInfo;
        }
        return levelInfo;
    }

    //获取节日连通关卡通关进度 通关的个数
    public static int GetClearedProgress(int serialID)
    {
        var serialInfo = GetSerialLevelInfo(serialID);
        IUser user = ModelInstance.Instance.user;
        // A group with no stored entry counts as zero cleared.
        if (!user.serialProgress.ContainsKey(serialID))
        {
            return 0;
        }
        return user.serialProgress[serialID];
    }

    //是否存在节日进度
    public static bool HasProgressRecord(int serialID)
    {
        return ModelInstance.Instance.user.serialProgress.ContainsKey(serialID);
    }

    //重置节日连通关卡进度
    public static void ClearProgress(int serialID)
    {
        IUser user = ModelInstance.Instance.user;
        // Only an existing entry is reset to 0. An absent entry stays absent, so HasProgressRecord
        // still returns false, while the save is dispatched either way.
        if (user.serialProgress.ContainsKey(serialID))
        {
            user.serialProgress[serialID] = 0;
        }
        ModelInstance.Instance.saveUser.Dispatch(false);
    }

    //节日连通关卡通关进度 加1
    public static void AdvanceProgress(int serialID)
    {
        IUser user = ModelInstance.Instance.user;
        if (!user.serialProgress.ContainsKey(serialID))
        {
            user.serialProgress[serialID] = 1;
        }
        else
        {
            // Counts up to levels.Count and then wraps: with five levels, a stored 5 becomes 6,
            // which exceeds 5, so 0 is stored.
            int progress = user.serialProgress[serialID];
            var serialLevelInfos = SerialLevelConfig.GetSerialLevelInfo(serialID);
            progress += 1;
            if (progress > serialLevelInfos.levels.Count)
            {
                progress = 0;
            }
            user.serialProgress[serialID] = progress;
        }
        ModelInstance.Instance.saveUser.Dispatch(false);
    }

    //设置节日连通关卡进度
    public static void SetProgress(int serialID, int progress)
    {
        IUser user = ModelInstance.Instance.user;
        // Stores the value as given, with no range check against the group's level count.
        user.serialProgress[serialID] = progress;
        ModelInstance.Instance.saveUser.Dispatch(false);
    }

    //获取当前进度 (已通关个数+1 不能超过5) ，当前进度可能不存在。
    public static int GetCurrentProgress(int unlockLevelID)
    {
        int clearedProgress = GetClearedProgress(unlockLevelID);
        // Capped at 5 whatever the group's length: cleared 3 gives 4, and cleared 5 gives 5. The
        // argument is used as a serial id key.
        return Math.Min((clearedProgress + 1), 5);
    }

    //获取传续关卡当前解锁关卡、
    public static int GetNextSerialLevel(int serialID)
    {
        int nextLevel = -1;
        int clearProgress = GetClearedProgress(serialID);
        var serialInfo = GetSerialLevelInfo(serialID);
        // A count at or past the end restarts at the first level: with levels 101, 102, 103, count
        // 1 gives 102 and count 3 gives 101.
        if (clearProgress >= serialInfo.levels.Count)
        {
            clearProgress = 0;
        }
        nextLevel = serialInfo.levels[clearProgress];
        return nextLevel;
    }

    //获取全部连通关卡信息
    public static IList<SerialLevelInfo> GetAllserialInfo()
    {
        var list = new List<SerialLevelInfo>();
        var instance = GetInstance();
        foreach (var one in instance._mapSerialInfo)
        {
            list.Add(one.Value);
        }
        return list;
    }

    public void Update(JSONNode node)
    {
        // Rows are rebuilt from scratch. Empty comma pieces are dropped from levels and
        // cleared_resource, so "101,,102," yields 101 and 102.
        _mapSerialInfo.Clear();
        var contents = node.GetCollection("content");
        _mapSerialInfo.Clear();
        for (int i = 0; i < contents.Count; i++)
        {
            var info = new SerialLevelInfo();
            info.serialID = contents[i]["serial_id"].ToString().ToInt(0, true);
            string[] tempLevels = contents[i]["levels"].ToString().Split(',');
            for (int j = 0; j < tempLevels.Length; j++)
            {
                if (!string.IsNullOrEmpty(tempLevels[j]))
                {
                    info.levels.Add(tempLevels[j].ToInt(0, true));
                }
            }
            // Empty mail entries are skipped, so an empty column gives no mails.
            info.mails = contents[i]["mail"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToArrayList();
            info.readyResource = contents[i]["ready_resource"].ToString();
            string[] tempClearedResources = contents[i]["cleared_resource"].ToString().Split(',');
            for (int k = 0; k < tempClearedResources.Length; k++)
            {
                if (!string.IsNullOrEmpty(tempClearedResources[k]))
                {
                    info.clearedResources.Add(tempClearedResources[k]);
                }
            }
            info.allRewardsGetResource = contents[i]["all_rewards_get_resource"].ToString();
            info.unlockLevelID = contents[i]["unlock_level"].ToString().ToInt(0, true);
            _mapSerialInfo.Add(info.serialID, info);
        }
    }

    static private bool IsClearedSerialLevel(int levelID)
    {
        // A level counts as cleared once its level data has more than zero stars; no data means
        // not cleared.
        LevelData levelData = ModelInstance.Instance.user.GetLevelData(levelID);
        return levelData != null ? levelData.star > 0 : false;
    }

    static public SerialLevelConfig GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SerialLevelConfig();
        }
        return _instance;
    }
}
