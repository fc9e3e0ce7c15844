/*
 * Keeps the continuous-login rewards keyed by login day, rebuilt by Update from the "content"
 * array of a JSON node. The property hands out the live dictionary, so callers see each later
 * Update.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class ContinousLoginBonusConfig : IContinousLoginBonusConfig
    {
        /// <summary>
        /// The reward of one login day, and the local mail that delivers it (empty for rewards
        /// granted directly).
        /// </summary>
        public class ContinousLoginBonusRewardInfo
        {
            public int day;
            public int rewardId;
            public string mid = string.Empty;
        }

        private Dictionary<int, ContinousLoginBonusRewardInfo> _rewardInfos = new Dictionary<int, ContinousLoginBonusRewardInfo>();

        public ContinousLoginBonusConfig()
        {
        }

        public Dictionary<int, ContinousLoginBonusRewardInfo> continousLoginBonusRewardInfos
        {
            get { return _rewardInfos; }
        }

        public void Update(JSONNode data)
        {
            // Cleared first so days dropped from newer data do not remain.
            _rewardInfos.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                ContinousLoginBonusRewardInfo info = new ContinousLoginBonusRewardInfo();
                info.day = node.GetInt("day", 0);
                info.rewardId = node.GetInt("reward_id", 0);
                info.mid = node.GetString("mid", string.Empty);
                // A later entry for the same day overwrites an earlier one, and an entry without
                // "day" lands on key 0.
                _rewardInfos[info.day] = info;
            }
        }
    }
}
