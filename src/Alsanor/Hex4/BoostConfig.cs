/*
 * Satisfies IUpdateable with an Update that ignores the JSON it receives and keeps no state.
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// 小浣熊购买boost
    /// </summary>
    public class BoostConfig : IUpdateable
    {
        #region update

        public void Update(JSONNode data)
        {
        }

        #endregion
    }
}
