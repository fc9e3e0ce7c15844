using calmefen;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the title screen, the home map and the pre-level pop-up.
        /// </summary>
        static void RegisterMap()
        {
            const string ugui = "Prefabs/UI/UGUI/";
            Engine.RegisterPrefab(ugui + "MapScreenView_UGUI", MapArea.MapScreenView);
            Engine.RegisterPrefab(ugui + "map/map_1", root =>
            {
                MapArea.Map(root, 1, 7);
                // The treasure box of treasure.json, in the slot of the level that unlocks it.
                Child(root.transform.Find("LevelList/3").gameObject, "mission", typeof(RectTransform), typeof(MissionMapItem));
            });
            Engine.RegisterPrefab(ugui + "map/Level_", MapArea.LevelNode);
            Engine.RegisterPrefab(ugui + "MapLevelStartView_UGUI", MapArea.MapLevelStartView);
            Engine.RegisterPrefab(ugui + "OptionView_UGUI", MapArea.OptionView);
            Engine.RegisterPrefab(ugui + "Language_UGUI", MapArea.LanguageView);
            Engine.RegisterPrefab(ugui + "UITutorialView_UGUI", MapArea.UITutorialView);
            Engine.RegisterPrefab("Kikirara/Prefabs/TutorialHand", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<TutorialHandView_UGUI>();
            });
            // The friends' heads on a map level.
            Engine.RegisterPrefab(ugui + "map/LevelProgressTips", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<LevelProgressTips>().listviewFriend = ListOf(root, typeof(LevelProgressFriendHead));
            });
        }

        /// <summary>
        /// The builders of RegisterMap.
        /// </summary>
        static class MapArea
        {
            internal static void MapScreenView(GameObject root)
            {
                MapScreenView_UGUI view = root.AddComponent<MapScreenView_UGUI>();
                view.adWatchBtn = AdButton(root, "adWatchBtn");
                view.themeName = Child(root, "themeName", typeof(RectTransform), typeof(Text), typeof(LocalizationComponent)).GetComponent<Text>();
            }

            /// <summary>
            /// The pre-level pop-up: its start animation fades the images of the flying heart, the
            /// ad button shows a countdown over a mask, the goals are listed, and the start items
            /// have their slots.
            /// </summary>
            internal static void MapLevelStartView(GameObject root)
            {
                MapLevelStartView_UGUI view = root.AddComponent<MapLevelStartView_UGUI>();
                view.adWatchBtn = AdButton(root, "adWatchBtn");
                view.anima_heart = Child(root, "anima_heart", typeof(Image));
                view.effect_heart = Child(root, "effect_heart", typeof(Image));
                view.start_light = Child(root, "start_light", typeof(Image));
                view.levelCondition = Conditions(root);
                StartItemSlots(root, view);
            }

            /// <summary>
            /// The four start-booster slots of the pre-level pop-up (CustomLevel.GetStartItems).
            /// </summary>
            internal static void StartItemSlots(GameObject root, MapLevelStartView_UGUI view)
            {
                for (int i = 1; i <= 4; i++)
                {
                    GameObject slot = Child(root, "prop" + i, typeof(RectTransform), typeof(Image), typeof(Button));
                    GameObject badge = Child(slot, "badge", typeof(RectTransform), typeof(Image));
                    ViewInnerDate.IcoTextDate prop = new ViewInnerDate.IcoTextDate();
                    prop.icoObj = slot;
                    prop.buttonItem = slot.GetComponent<Button>();
                    prop.informTx = Child(badge, "num", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
                    prop.freePriceObj = Child(slot, "free", typeof(RectTransform), typeof(Image));
                    view.propList.Add(prop);

                    GameObject price = Child(slot, "price", typeof(RectTransform));
                    MapLevelStartView_UGUI.ItemPriceInfo priceInfo = new MapLevelStartView_UGUI.ItemPriceInfo();
                    priceInfo.textPrice = Child(price, "textPrice", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
                    priceInfo.textDiscountRate = Child(price, "textDiscountRate", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
                    view.itemsPrice.Add(priceInfo);
                    view.coinIcons.Add(Child(price, "coin", typeof(RectTransform), typeof(Image)));
                    view.rubyIcons.Add(Child(price, "ruby", typeof(RectTransform), typeof(Image)));
                    view.propLockList.Add(Child(slot, "lock", typeof(RectTransform), typeof(Image)));
                    view.propActiveList.Add(Child(slot, "active", typeof(RectTransform), typeof(Image)));
                    view.propActivityFlagList.Add(Child(slot, "sale", typeof(RectTransform), typeof(Image)));
                }
            }

            /// <summary>
            /// A map piece: its background layers and the slots of its levels, named by level
            /// number.
            /// </summary>
            internal static void Map(GameObject root, int firstLevel, int levelCount)
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<MapItemEvent>();
                Child(root, "bg", typeof(RectTransform), typeof(Image));
                Child(root, "Planet", typeof(RectTransform), typeof(Image));
                GameObject levelList = Child(root, "LevelList", typeof(RectTransform));
                for (int level = firstLevel; level < firstLevel + levelCount; level++)
                {
                    Child(levelList, level.ToString(), typeof(RectTransform), typeof(Image));
                }
                Child(root, "Chara", typeof(RectTransform), typeof(Image));
            }

            /// <summary>
            /// The UI tutorial: its words on a panel and the mask, both buttons, and the words'
            /// place.
            /// </summary>
            internal static void UITutorialView(GameObject root)
            {
                UITutorialView_UGUI view = root.AddComponent<UITutorialView_UGUI>();
                view.mask = Child(root, "mask", typeof(RectTransform), typeof(Image), typeof(Button));
                view.panelWords = Child(root, "panelWords", typeof(RectTransform), typeof(Image), typeof(Button));
                view.words = Child(view.panelWords, "words", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
                view.posList.Add(Child(root, "pos", typeof(RectTransform)).transform);
            }

            /// <summary>
            /// The level button put into each slot, which a tutorial can point at: its click opens
            /// the level, its number is on the open, grey and current-level faces, and three stars.
            /// </summary>
            internal static void LevelNode(GameObject root)
            {
                root.tag = "Tutorial";
                root.AddComponent<RectTransform>();
                root.AddComponent<Image>();
                UnityEventTools.AddPersistentListener(root.AddComponent<Button>().onClick, root.AddComponent<LevelItemEvent>().ClickEvent);
                foreach (string face in new[] { "clickBt", "clickBtHui", "hungBt" })
                {
                    GameObject button = Child(root, face, typeof(RectTransform), typeof(Image));
                    Child(button, "Level", typeof(RectTransform), typeof(Text));
                }
                GameObject stars = Child(root, "star", typeof(RectTransform));
                for (int i = 1; i <= 3; i++)
                {
                    Child(stars, "star" + i, typeof(RectTransform), typeof(Image));
                }
            }

            /// <summary>
            /// The settings screen, the way to the language picker: its Facebook button is a
            /// button.
            /// </summary>
            internal static void OptionView(GameObject root)
            {
                OptionView_UGUI view = root.AddComponent<OptionView_UGUI>();
                view.facebookBtn = Child(root, "facebookBtn", typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<DefaultButton_UGUI>();
            }

            /// <summary>
            /// The language picker: its list row is a button with the language's name.
            /// </summary>
            internal static void LanguageView(GameObject root)
            {
                Language_UGUI view = root.AddComponent<Language_UGUI>();
                view.listView = ListOf(root, typeof(Image), typeof(Button));
                Child(view.listView.itemModel, "name", typeof(RectTransform), typeof(Text));
            }
        }
    }
}
