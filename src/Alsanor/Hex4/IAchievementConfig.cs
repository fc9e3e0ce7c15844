using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Achievement definitions by id and grouped by achievement type.
    /// </summary>
    public interface IAchievementConfig : IUpdateable
    {
        IAchievement GetAchievementConfig(int id);
        List<IAchievement> GetAchievementTypeConfig(int type);
        Dictionary<int, List<IAchievement>> GetAchievementTypeConfigs();
        bool HasEventAchievement();
    }
}
