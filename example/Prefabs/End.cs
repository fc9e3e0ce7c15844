using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Hex4Example
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Prefabs of the end of a level: victory, defeat, continue and pause screens.
        /// </summary>
        static void RegisterEnd()
        {
            Engine.RegisterPrefab("Prefabs/UI/UGUI/VictoryView_UGUI", BuildVictory);
            Engine.RegisterPrefab("Prefabs/UI/UGUI/ContinueView_UGUI", BuildContinue);
            // The tap effect the victory buttons wait for before they act.
            Engine.RegisterPrefab("Kikirara/Animations/Spine/tap_whitespace", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<SkeletonGraphic>();
            });
        }

        /// <summary>
        /// The victory screen: the first-clear reward and the event bonuses show their counts on
        /// panels hidden when there is nothing to show; the level's ranking is a list of rows.
        /// </summary>
        static void BuildVictory(GameObject go)
        {
            go.AddComponent<RectTransform>();
            VictoryView_UGUI view = go.AddComponent<VictoryView_UGUI>();
            view.panelFirstCleardLevle = Child(go, "panelFirstCleardLevle", typeof(RectTransform));
            view.textFirstCleardLevelRewardCount = Child(view.panelFirstCleardLevle, "textFirstCleardLevelRewardCount", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            view.panelEventScoreUp = Child(go, "panelEventScoreUp", typeof(RectTransform));
            view.textScoreActiivtyUpPercent = Child(view.panelEventScoreUp, "textScoreActiivtyUpPercent", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            view.panelEventCoinUp = Child(go, "panelEventCoinUp", typeof(RectTransform));
            view.textCoinActrivityUpPercent = Child(view.panelEventCoinUp, "textCoinActrivityUpPercent", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            view.rankListView = ListOf(go, typeof(VictoryViewRankListItem_UGUI));
        }

        /// <summary>
        /// The out-of-moves offer: the goal model is copied once for each goal left.
        /// </summary>
        static void BuildContinue(GameObject go)
        {
            go.AddComponent<RectTransform>();
            ContinueView_UGUI view = go.AddComponent<ContinueView_UGUI>();
            view.conditionModel = Child(go, "conditionModel", typeof(RectTransform), typeof(ContinueConditionItem));
        }
    }
}
