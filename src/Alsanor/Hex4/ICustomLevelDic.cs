/*
 * Keeps custom level settings keyed by int and looks one up by level.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public interface ICustomLevelDic : IUpdateable
    {
        Dictionary<int, ICustomLevel> customLevels { get;}
        ICustomLevel GetItemByLevel (int level);
		
    }
}
