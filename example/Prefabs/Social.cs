using UnityEngine;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of friends, sign-in, options and notifications.
        /// </summary>
        static void RegisterSocial()
        {
            Engine.RegisterPrefab("Prefabs/UI/UGUI/FriendView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<FriendView_UGUI>().listView = ListOf(root, typeof(FriendViewItem_UGUI));
            });
            Engine.RegisterPrefab("Prefabs/UI/UGUI/FriendAskHeartView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<FriendAskHeartView_UGUI>().listView = ListOf(root, typeof(FriendAskHeartViewItem_UGUI));
            });
        }
    }
}
