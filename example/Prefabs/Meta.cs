/*
 * Builds the meta-game screens of the prefab table in code, from achievements and mail to the
 * shared message pop-up. RegisterMeta gives Engine.RegisterPrefab one builder per path. Each
 * builder puts a RectTransform and the screen's view script on the root it is handed, then creates
 * named children and sets the view's fields to them. UIChild is the step everything else uses:
 * List and Seals are made from it, and so are all the nested paths. Children are created in the
 * order the code lists them, and that order becomes their sibling order.
 */
using System.Collections.Generic;
using calmefen;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The trailing slash lets names be joined straight on, so UGUI + "MailView_UGUI" becomes
        /// "Prefabs/UI/UGUI/MailView_UGUI".
        /// </summary>
        const string UGUI = "Prefabs/UI/UGUI/";

        /// <summary>
        /// Prefabs of achievements, tasks, mail, login bonus, avatars, story, treasure and event maps,
        /// and the message pop-up they all use.
        /// </summary>
        static void RegisterMeta()
        {
            Engine.RegisterPrefab(UGUI + "AchievementView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                // List puts a ListView child named achievementList under the root, and under it an
                // "item" model that carries AchievementViewItem_UGUI.
                root.AddComponent<AchievementView_UGUI>().achievementList = List(root, "achievementList", typeof(AchievementViewItem_UGUI));
            });
            Engine.RegisterPrefab(UGUI + "MailView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                MailView_UGUI view = root.AddComponent<MailView_UGUI>();
                view.listView = List(root, "listView", typeof(MailItem_UGUI));
                // The selected tab lies in front, over the background: the friend tab at first.
                view.tabSystem = UIChild(root, "tabSystem");
                view.tabBackgroud = UIChild(root, "tabBackgroud");
                // Creation order sets sibling order, and UGUI draws later siblings over earlier
                // ones, so these three calls must keep this order.
                view.tabFriend = UIChild(root, "tabFriend");
            });
            Engine.RegisterPrefab(UGUI + "GameTaskView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                GameTaskView_UGUI view = root.AddComponent<GameTaskView_UGUI>();
                view.contentSimple = UIChild(root, "contentSimple");
                // The simple list hangs under contentSimple, not under the root, so its path is
                // root/contentSimple/simpleListView/item.
                view.simpleListView = List(view.contentSimple, "simpleListView", typeof(TaskSimpleItem_UGUI));
                view.contentDetail = UIChild(root, "contentDetail");
                view.detailImage = UIChild(view.contentDetail, "detailImage", typeof(Image)).GetComponent<Image>();
                // Four detail items, item0 to item3, are placed under detailImage. No field of the
                // view points at them; they exist only as its children.
                for (int i = 0; i < 4; i++)
                {
                    UIChild(view.detailImage.gameObject, "item" + i, typeof(TaskDetailItem_UGUI));
                }
            });
            Engine.RegisterPrefab(UGUI + "AvatarView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<Animator>();
                PageView pageView = UIChild(root, "pageView", typeof(PageView)).GetComponent<PageView>();
                // The page view's item model carries both a Button and the avatar item script.
                // Both are added after UIChild's RectTransform.
                pageView.itemModel = UIChild(pageView.gameObject, "item", typeof(Button), typeof(AvatarItemView_UGUI));
                root.AddComponent<AvatarView_UGUI>().pageView = pageView;
            });
            Engine.RegisterPrefab(UGUI + "ContinousLoginBonusView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                ContinousLoginBonusView_UGUI view = root.AddComponent<ContinousLoginBonusView_UGUI>();
                view.scrollView = UIChild(root, "scrollView", typeof(ScrollRect)).GetComponent<ScrollRect>();
                // The scroll rect's content is set to the RectTransform that UIChild always adds,
                // so GetComponent finds one here.
                view.scrollView.content = UIChild(view.scrollView.gameObject, "content").GetComponent<RectTransform>();
                view.ItemModel = UIChild(view.scrollView.content.gameObject, "item", typeof(LoginItem_UGUI));
            });
            Engine.RegisterPrefab(UGUI + "LoginBonusView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                LoginBonusView_UGUI view = root.AddComponent<LoginBonusView_UGUI>();
                view.getBG = new List<GameObject>();
                view.getSpine = new List<GameObject>();
                view.rewardIcon = new List<Image>();
                view.rewardAmount = new List<Text>();
                // Index i builds the child "day" + (i + 1), so i = 0 gives day1 and i = 6 gives
                // day7. Each pass adds one entry to each of the four lists, which keeps getBG[i],
                // getSpine[i], rewardIcon[i] and rewardAmount[i] on the same day.
                for (int i = 0; i < 7; i++)
                {
                    GameObject day = UIChild(root, "day" + (i + 1));
                    view.getBG.Add(UIChild(day, "getBG"));
                    // This reads getBG[i] just after the Add above, so that Add must come first.
                    UIChild(view.getBG[i], "Image");
                    view.getSpine.Add(UIChild(day, "getSpine", typeof(SkeletonGraphic)));
                    view.rewardIcon.Add(UIChild(day, "rewardIcon", typeof(Image)).GetComponent<Image>());
                    view.rewardAmount.Add(UIChild(day, "rewardAmount", typeof(Text)).GetComponent<Text>());
                }
            });
            Engine.RegisterPrefab(UGUI + "StoryView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                StoryView_UGUI view = root.AddComponent<StoryView_UGUI>();
                view.panelCatalogModel = UIChild(root, "panelCatalogModel", typeof(Animator));
                GameObject content = UIChild(view.panelCatalogModel, "Content");
                // The ListView that comes back is not stored. The catalogs list exists only at
                // panelCatalogModel/Content/catalogs.
                List(content, "catalogs", typeof(Button), typeof(StoryCatalogItemView_UGUI));
            });
            // The picture book pages of picture_books.
            foreach (string page in new[] { "book_1_1", "book_1_2", "book_1_3" })
            {
                Engine.RegisterPrefab("Kikirara/PictureBooks/Spine_Prefab/" + page, root =>
                {
                    root.AddComponent<RectTransform>();
                    PictureBookAnimationInfo info = root.AddComponent<PictureBookAnimationInfo>();
                    info.spineTarget = UIChild(root, "spine", typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
                    info.content = UIChild(root, "content");
                    // The text child carries Text, LimitVisibleCharacters and Typewriter, but only
                    // LimitVisibleCharacters is kept in a field.
                    info.limitVisibleCharacters = UIChild(root, "text", typeof(Text), typeof(LimitVisibleCharacters), typeof(Typewriter)).GetComponent<LimitVisibleCharacters>();
                });
            }
            // Event map 1 (ActivityType.EventMap_1): the slot of its level 10001, which also
            // holds the node of serial 1.
            Engine.RegisterPrefab(UGUI + "eventMap/eventMap_1", root =>
            {
                root.AddComponent<RectTransform>();
                // The resulting path is root/LevelList/10001/SerialLevel/buttonOpen, with an Image
                // on the 10001 slot.
                GameObject slot = UIChild(UIChild(root, "LevelList"), "10001", typeof(Image));
                SerialLevelView serial = UIChild(slot, "SerialLevel", typeof(SerialLevelView)).GetComponent<SerialLevelView>();
                serial.buttonOpen = UIChild(serial.gameObject, "buttonOpen", typeof(Image), typeof(Button)).GetComponent<Button>();
            });
            // The series views: a seal for each of the two stages of serial 1.
            Engine.RegisterPrefab(UGUI + "SerialLevelPreStartView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                // Each of the two views calls Seals on its own root, so each gets its own seals
                // child.
                root.AddComponent<SerialLevelPreStartView_UGUI>().clearedSeals = Seals(root);
            });
            Engine.RegisterPrefab(UGUI + "SerialLevelCompleted_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<SerialLevelCompleted_UGUI>().clearedSeals = Seals(root);
            });
            Engine.RegisterPrefab(UGUI + "PopupMessageView_UGUI", root =>
            {
                root.AddComponent<RectTransform>();
                PopupMessageView_UGUI view = root.AddComponent<PopupMessageView_UGUI>();
                // One panel for each view type, in the order of OpenPopupMessageViewArg.ViewType.
                view.panelViews = new GameObject[10];
                // Panels panel0 to panel9 all get the same set of children, whatever their type.
                // The loop runs to the array's length, so it follows the size of 10.
                for (int i = 0; i < view.panelViews.Length; i++)
                {
                    GameObject panel = view.panelViews[i] = UIChild(root, "panel" + i);
                    UIChild(panel, "Content", typeof(LocalizationComponent));
                    // This Value sits inside Icon. The panel has a second child named Value of its
                    // own, one level higher.
                    UIChild(UIChild(panel, "Icon", typeof(Image)), "Value", typeof(Text));
                    UIChild(panel, "HeadIcon", typeof(Image));
                    UIChild(panel, "Value", typeof(Text));
                    UIChild(panel, "ButtonOK", typeof(Button));
                    UIChild(panel, "RewardContent", typeof(RichText));
                    GameObject icons = UIChild(panel, "Icons");
                    UIChild(UIChild(icons, "Icon_1", typeof(Image)), "Value_1", typeof(Text));
                    UIChild(UIChild(icons, "Icon_2", typeof(Image)), "Value_2", typeof(Text));
                    UIChild(panel, "Event_Icon", typeof(Image));
                    UIChild(panel, "Title", typeof(Text));
                }
            });
        }

        /// <summary>
        /// Index 0 of the list is seal1 and index 1 is seal2, both Images under a shared "seals"
        /// child.
        /// </summary>
        static List<GameObject> Seals(GameObject root)
        {
            GameObject seals = UIChild(root, "seals");
            return new List<GameObject> { UIChild(seals, "seal1", typeof(Image)), UIChild(seals, "seal2", typeof(Image)) };
        }

        /// <summary>
        /// A scroll list whose item model carries the item's scripts.
        /// </summary>
        static ListView List(GameObject parent, string name, params System.Type[] item)
        {
            // With no item types the model still exists, holding only its RectTransform. Unlike
            // ListOf, no content child or scroll content is set up here.
            ListView list = UIChild(parent, name, typeof(ListView)).GetComponent<ListView>();
            list.itemModel = UIChild(list.gameObject, "item", item);
            return list;
        }

        /// <summary>
        /// A UI child of the root, as a prefab would hold it.
        /// </summary>
        static GameObject UIChild(GameObject parent, string name, params System.Type[] components)
        {
            // RectTransform is added before the requested components so that UI components such as
            // Image find it. SetParent with false keeps the new child's local values as they are
            // instead of recomputing them to keep a world position.
            GameObject child = new GameObject(name);
            child.AddComponent<RectTransform>();
            child.transform.SetParent(parent.transform, false);
            foreach (System.Type type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }
    }
}
