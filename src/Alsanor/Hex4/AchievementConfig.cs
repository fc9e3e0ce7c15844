/*
 * AchievementConfig indexes the achievements table two ways, by id and by type. Update must run
 * first: it clears both maps and refills them from the "content" array. The type lists keep table
 * order. HasEventAchievement also reads the current user's achievement data from ModelInstance.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The achievements table. Within a type the entries keep table order, which is the order the
    /// achievement screen offers them in.
    /// </summary>
    public class AchievementConfig : IAchievementConfig
    {
        private Dictionary<int, IAchievement> _achievements = new Dictionary<int, IAchievement>();
        private Dictionary<int, List<IAchievement>> _typeAchievements = new Dictionary<int, List<IAchievement>>();

        public AchievementConfig()
        {
        }

        public IAchievement GetAchievementConfig(int id)
        {
            IAchievement achievement = null;
            // An unknown id logs an error and returns null, so callers must check the result.
            if (!_achievements.TryGetValue(id, out achievement))
            {
                Log.Error("AchievementConfig GetAchievementConfig error: not find achievement by id=" + id);
            }
            return achievement;
        }

        /// <summary>
        /// Null when no achievement has this type.
        /// </summary>
        public List<IAchievement> GetAchievementTypeConfig(int type)
        {
            List<IAchievement> list = null;
            _typeAchievements.TryGetValue(type, out list);
            return list;
        }

        public Dictionary<int, List<IAchievement>> GetAchievementTypeConfigs()
        {
            // This is the live dictionary, which Update clears and refills in place, so holders
            // see every reload and any change they make alters the config.
            return _typeAchievements;
        }

        /// <summary>
        /// True while a limited-time achievement has not had its reward collected.
        /// </summary>
        public bool HasEventAchievement()
        {
            IUser user = ModelInstance.Instance.user;
            foreach (IAchievement achievement in _achievements.Values)
            {
                if (!achievement.isLimitedTime)
                {
                    continue;
                }
                AchievementData data = null;
                // With no user loaded, or no saved record for the achievement, a limited-time
                // achievement counts as still open.
                if (user == null || !user.achievementDatas.TryGetValue(achievement.id, out data) || !data.isClear)
                {
                    return true;
                }
            }
            return false;
        }

        public void Update(JSONNode data)
        {
            _achievements.Clear();
            _typeAchievements.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                Achievement achievement = new Achievement();
                achievement.Update(node);
                // An id repeated in the table replaces the earlier entry in the id lookup.
                _achievements[achievement.id] = achievement;
                int type = achievement.type;
                if (!_typeAchievements.ContainsKey(type))
                {
                    // A type's list is created when its first achievement appears, so no empty
                    // lists are stored.
                    _typeAchievements.Add(type, new List<IAchievement>());
                }
                _typeAchievements[type].Add(achievement);
            }
        }
    }
}
