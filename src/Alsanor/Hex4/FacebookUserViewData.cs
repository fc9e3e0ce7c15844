/*
 * Plain data holder with settable properties describing one Facebook user in a view: ID, level
 * index, picture, position and local-player flag.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
    public class FacebookUserViewData {
        public FacebookUserViewData() { }
        public string facebookId { get; set; }
        public int maxLevelIndex { get; set; }
        public Sprite facebookPicture { get; set; }
        public Vector3 position { get; set; }
        public bool isLocalPlayer { get; set; }
    }
}
