/*
 * Registers four social list screens. Each root gets a RectTransform and its view script, and the
 * view's listView is built by ListOf, which the other part of this partial class defines. The row
 * scripts go onto ListOf's item model.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of friends, sign-in, options, news and notifications.
        /// </summary>
        static void RegisterSocial()
        {
            Engine.RegisterPrefab("Prefabs/UI/UGUI/FriendView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                // The FriendViewItem_UGUI script sits on the row model under
                // listView/content/item.
                root.AddComponent<FriendView_UGUI>().listView = ListOf(root, typeof(FriendViewItem_UGUI));
            });
            Engine.RegisterPrefab("Prefabs/UI/UGUI/FriendAskHeartView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<FriendAskHeartView_UGUI>().listView = ListOf(root, typeof(FriendAskHeartViewItem_UGUI));
            });
            // The news list: a row is a button with the notice's title.
            Engine.RegisterPrefab("Prefabs/UI/UGUI/NoticeView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                NoticeView_UGUI view = root.AddComponent<NoticeView_UGUI>();
                view.listView = ListOf(root, typeof(Button));
                // Child, unlike UIChild, adds only what it is given, so RectTransform is passed
                // explicitly for the title.
                Child(view.listView.itemModel, "title", typeof(RectTransform), typeof(Text));
            });
            Engine.RegisterPrefab("Prefabs/UI/UGUI/SelectHead_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<SelectHead_UGUI>().listView = ListOf(root, typeof(HeadItem));
            });
        }
    }
}
