using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of boosts, the companion skill and the prop buy pop-up.
        /// </summary>
        static void RegisterBoosts()
        {
            // The effect a prop plays over the board before its target is taken
            // (BoostEffectView_UGUI), and the one a start item plays as the level begins
            // (ShowLevelTarget_UGUI).
            foreach (string effect in ItemConstants.ItemEffectPrefabMap.Values)
            {
                Engine.RegisterPrefab(effect, go => go.AddComponent<SkeletonGraphic>().startingAnimation = "animation");
            }
        }

        /// <summary>
        /// The four in-level prop slots of the skill bar (CustomLevel.GetLevelItems), each an icon
        /// button with its count on a badge, a lock and a sale flag, and the mask shown while a
        /// prop or the skill waits for its target: the prop's icon and text and the auto button.
        /// </summary>
        static void PropBar(GameSkillView_UGUI view)
        {
            view.UseSkillMask = Child(view.gameObject, "UseSkillMask", typeof(RectTransform), typeof(Image));
            view.maskIcon = Child(view.UseSkillMask, "maskIcon", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            view.maskText = Child(view.UseSkillMask, "maskText", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            view.AutoBtObj = Child(view.UseSkillMask, "AutoBtObj", typeof(RectTransform), typeof(Button));
            view.propPane = Child(view.gameObject, "propPane", typeof(RectTransform));
            view.propButtons = new List<Button>();
            for (int i = 0; i < 4; i++)
            {
                GameObject slot = Child(view.propPane, "prop" + i, typeof(RectTransform), typeof(Button));
                GameObject badge = Child(slot, "badge", typeof(RectTransform), typeof(Image));
                view.propObjList.Add(new ViewInnerDate.IcoTextDate
                {
                    icoObj = Child(slot, "icon", typeof(RectTransform), typeof(Image)),
                    informTx = Child(badge, "propNum" + i, typeof(RectTransform), typeof(Text)).GetComponent<Text>(),
                    buttonItem = slot.GetComponent<Button>(),
                    freePriceObj = Child(slot, "free", typeof(RectTransform))
                });
                view.propButtons.Add(slot.GetComponent<Button>());
                view.lockObjList.Add(Child(slot, "lock", typeof(RectTransform), typeof(Image)));
                view.propActivityFlagList.Add(Child(slot, "sale", typeof(RectTransform), typeof(Image)));
            }
        }

        /// <summary>
        /// The start items the level begins with: an icon per item in a grid (the activity item
        /// shows its step count), flown from there to the HUD.
        /// </summary>
        static void StartItemShow(ShowLevelTarget_UGUI view)
        {
            view.itemObj = Child(view.gameObject, "itemObj", typeof(RectTransform));
            view.gridTransform = Child(view.itemObj, "grid", typeof(RectTransform), typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
            view.itemModel = Child(view.gridTransform.gameObject, "itemModel", typeof(RectTransform), typeof(Image));
            view.eventItemModel = Child(view.gridTransform.gameObject, "eventItemModel", typeof(RectTransform), typeof(Image));
            Child(view.eventItemModel, "Value", typeof(RectTransform), typeof(Text));
            view.itemModel.SetActive(false);
            view.eventItemModel.SetActive(false);
            view.itemFlyAnimationContainer = Child(view.gameObject, "itemFlyAnimationContainer", typeof(RectTransform)).GetComponent<RectTransform>();
        }
    }
}
