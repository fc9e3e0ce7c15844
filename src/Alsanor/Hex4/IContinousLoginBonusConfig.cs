using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Rewards of the consecutive-login calendar keyed by login day (1 to 7).
    /// </summary>
    public interface IContinousLoginBonusConfig : IUpdateable
    {
        Dictionary<int, ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo> continousLoginBonusRewardInfos { get; }
    }
}
