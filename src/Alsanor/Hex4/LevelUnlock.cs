/*
 * Holds one level's unlock requirement, which Update reads from the JSON fields "id", "fp" and
 * "coin" into levelNO, needFriendPoint and needCoin.
 */
using Alsanor.Foundation.Json;
using UnityEngine;
namespace Alsanor.Hex4
{
    public class LevelUnlock : ILevelUnlock, IUpdateable
    {
        public LevelUnlock() { }

        public int levelNO { get; set; }
        public int needFriendPoint { get; set; }
        public int needCoin { get; set; }
        public void Update(JSONNode data)
        {
            levelNO = data.GetInt("id");
            needFriendPoint = data.GetInt("fp");
            needCoin = data.GetInt("coin");
        }
    }
}
