/*
 * Indexes CornerAnim entries by level from the "content" array, so a transition animation can be
 * looked up for a given level. Update rebuilds the table from scratch on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class CornerAnimList : ICornerAnimList
    {
        private Dictionary<int, ICornerAnim> _cornerAnimList = new Dictionary<int, ICornerAnim>();

        public Dictionary<int, ICornerAnim> cornerAnimList { get { return _cornerAnimList; } }

        /// <summary>
        /// 根据level获取转场动画
        /// </summary>
        /// <param name="level">关卡ID.</param>
        public ICornerAnim GetCornerAnimByLevel(int level)
        {
            ICornerAnim cornerAnim = null;
            // TryGetValue leaves cornerAnim null when the level has no entry, so callers get null
            // rather than an exception.
            cornerAnimList.TryGetValue(level, out cornerAnim);
            return cornerAnim;
        }

        public void Update(JSONNode data)
        {
            cornerAnimList.Clear();
            JSONArray nodes = data.GetCollection("content", null);
            foreach (var node in nodes)
            {
                var info = new CornerAnim();
                info.Update(node);
                // Entries sharing a level overwrite each other, so the last one in the array wins.
                cornerAnimList[info.level] = info;
            }
        }
    }
}
