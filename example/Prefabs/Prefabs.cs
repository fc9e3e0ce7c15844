using System;
using calmefen;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    /// <summary>
    /// The host's asset table: prefabs whose scripts matter and whose path does not name their
    /// script, or whose children carry scripts the views look up, as Unity's asset database would
    /// hold them.
    /// </summary>
    public static partial class Prefabs
    {
        public static void RegisterAll()
        {
            RegisterMap();
            RegisterGame();
            RegisterShop();
            RegisterMeta();
            RegisterSocial();
            RegisterTools();
            RegisterEnd();
            RegisterBoosts();
        }

        /// <summary>
        /// A child of the root, as a prefab would hold it.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            foreach (Type type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }

        /// <summary>
        /// A button that AdBtnController drives: its cool-down text and its mask.
        /// </summary>
        public static GameObject AdButton(GameObject parent, string name)
        {
            GameObject button = Child(parent, name, typeof(RectTransform), typeof(Image), typeof(Button));
            Child(button, "DeadTimeTxt", typeof(RectTransform), typeof(Text));
            Child(button, "Mask", typeof(RectTransform), typeof(Image));
            return button;
        }

        /// <summary>
        /// A goal panel of three slots, each an icon list (which flies, animated, from the start
        /// pop-up to the HUD) and a count with its Clear mark.
        /// </summary>
        static LevelConditions Conditions(GameObject parent)
        {
            GameObject panel = Child(parent, "levelConditions");
            LevelConditions conditions = panel.AddComponent<LevelConditions>();
            for (int i = 0; i < 3; i++)
            {
                GameObject target = Child(panel, "target" + i, typeof(calmefen.ScrollRectEx), typeof(calmefen.ListView), typeof(Animation));
                target.GetComponent<calmefen.ListView>().itemModel = Child(target, "icon", typeof(Image));
                conditions.targetViews.Add(target.GetComponent<calmefen.ListView>());
                GameObject text = Child(panel, "targetTx" + i, typeof(Text));
                Child(text, "Clear", typeof(Image));
                conditions.targetTexts.Add(text.GetComponent<Text>());
            }
            return conditions;
        }

        /// <summary>
        /// A scroll list whose row model, the first row of its content, carries the row's
        /// components.
        /// </summary>
        static ListView ListOf(GameObject parent, params Type[] row)
        {
            GameObject list = Child(parent, "listView", typeof(RectTransform));
            ListView listView = list.AddComponent<ListView>();
            GameObject content = Child(list, "content", typeof(RectTransform));
            list.GetComponent<ScrollRectEx>().content = content.GetComponent<RectTransform>();
            listView.itemModel = Child(content, "item", typeof(RectTransform));
            foreach (Type type in row)
            {
                listView.itemModel.AddComponent(type);
            }
            return listView;
        }
    }
}
