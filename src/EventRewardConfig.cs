using System.Collections.Generic;
using calmefen;
using Alsanor.Foundation.Json;

/// <summary>
/// Rewards of the event maps: each entry belongs to one event map, is unlocked by clearing one
/// event level, and grants the listed reward_config IDs.
/// </summary>
public class EventRewardConfig
{
    public class EventRewardInfo
    {
        public int id;
        public int eventId;
        public int unlockLevelId;
        public List<int> rewardIds = new List<int>();
        public string rewardTitle = string.Empty;
        public string rewardDesc = string.Empty;
        public string rewardImage = string.Empty;
    }

    private Dictionary<int, EventRewardInfo> _mapEventRewardInfo = new Dictionary<int, EventRewardInfo>();
    static private EventRewardConfig _instance = null;

    public EventRewardConfig()
    {
    }

    public static EventRewardInfo GetEventRewardInfo(int id)
    {
        EventRewardInfo info = null;
        if (!GetInstance()._mapEventRewardInfo.TryGetValue(id, out info))
        {
            Log.Error("EventRewardConfig GetEventRewardInfo error: not find event reward by id=" + id);
        }
        return info;
    }

    /// <summary>
    /// Entries of one event map in table order; empty when the map has none.
    /// </summary>
    public static List<EventRewardInfo> GetAllEventRewardInfoByEventId(int eventId)
    {
        var list = new List<EventRewardInfo>();
        foreach (var info in GetInstance()._mapEventRewardInfo.Values)
        {
            if (info.eventId == eventId)
            {
                list.Add(info);
            }
        }
        return list;
    }

    /// <summary>
    /// The ID of the entry that clearing this level unlocks, or -1 when there is none.
    /// </summary>
    public static int UnlockRewardByLevelId(int levelId)
    {
        foreach (var info in GetInstance()._mapEventRewardInfo.Values)
        {
            if (info.unlockLevelId == levelId)
            {
                return info.id;
            }
        }
        return -1;
    }

    public void Update(JSONNode node)
    {
        _mapEventRewardInfo.Clear();
        JSONArray contents = node.GetCollection("content");
        foreach (JSONNode row in contents)
        {
            var info = new EventRewardInfo();
            info.id = row.GetInt("id", 0);
            info.eventId = row.GetInt("event_id", 0);
            info.unlockLevelId = row.GetInt("unlock_level", 0);
            info.rewardIds = row.GetString("reward_ids", string.Empty).Split(',').ToArrayListConvert<string, int>();
            info.rewardTitle = row.GetString("reward_title", string.Empty);
            info.rewardDesc = row.GetString("reward_desc", string.Empty);
            info.rewardImage = row.GetString("reward_image", string.Empty);
            _mapEventRewardInfo[info.id] = info;
        }
    }

    static public EventRewardConfig GetInstance()
    {
        if (_instance == null)
        {
            _instance = new EventRewardConfig();
        }
        return _instance;
    }
}
