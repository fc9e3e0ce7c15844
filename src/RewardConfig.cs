using System.Collections.Generic;
using calmefen;
using Alsanor.Foundation.Json;

/// <summary>
/// Reward table keyed by reward ID. Lookups hand out copies, because mail handling overwrites
/// amount and param on the reward it receives.
/// </summary>
public class RewardConfig
{
    public enum RewardType
    {
        Coin = 1,
        Diamond = 2,
        Energy = 3,
        Props = 4,
        AVATAR = 5,
        HeadIcon = 6,
        AddEnergyLimit = 7,
        FriendHeart = 8,
        ADHeart = 9,
    }

    public class RewardInfo
    {
        public int rewardID;
        public RewardType rewardType;
        public int amount;
        public string icon = string.Empty;
        public string description = string.Empty;
        public string param = string.Empty;

        internal RewardInfo Clone()
        {
            return (RewardInfo)MemberwiseClone();
        }
    }

    private Dictionary<int, RewardInfo> _mapRewardInfo = new Dictionary<int, RewardInfo>();
    static private RewardConfig _instance = null;

    public RewardConfig()
    {
    }

    /// <summary>
    /// Returns a fresh copy, or null with an error logged when the ID is unknown.
    /// </summary>
    public static RewardInfo GetRewardInfoByID(int rewardID)
    {
        RewardInfo info = null;
        if (!GetInstance()._mapRewardInfo.TryGetValue(rewardID, out info))
        {
            Log.Error("RewardConfig GetRewardInfoByID error: not find reward by id=" + rewardID);
            return null;
        }
        return info.Clone();
    }

    /// <summary>
    /// Replaces every reward; a later row with the same id wins.
    /// </summary>
    public void Update(JSONNode node)
    {
        _mapRewardInfo.Clear();
        JSONArray contents = node.GetCollection("content");
        foreach (JSONNode row in contents)
        {
            RewardInfo info = new RewardInfo();
            info.rewardID = row.GetInt("id", 0);
            info.rewardType = (RewardType)row.GetInt("reward_type", 0);
            info.amount = row.GetInt("amount", 0);
            info.icon = row.GetString("icon", string.Empty);
            info.description = row.GetString("description", string.Empty);
            info.param = row.GetString("param", string.Empty);
            _mapRewardInfo[info.rewardID] = info;
        }
    }

    static public RewardConfig GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RewardConfig();
        }
        return _instance;
    }
}
