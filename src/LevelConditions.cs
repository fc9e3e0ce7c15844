using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using Alsanor.Hex4;

/// <summary>
/// Level goal panel. Slot i shows goal i: its icons in targetViews[i] and its count in
/// targetTexts[i]; slots without a goal are hidden.
/// </summary>
public class LevelConditions : MonoBehaviour
{
    public List<ListView> targetViews = new List<ListView>();
    public List<Text> targetTexts = new List<Text>();

    private List<ListView> _showTargets = new List<ListView>();

    public void SetShowTargetData(IList<ObjectiveProgress> conditions)
    {
        _showTargets.Clear();
        for (int i = 0; i < targetViews.Count; ++i)
        {
            bool isShow = i < conditions.Count;
            targetViews[i].gameObject.SetActive(isShow);
            targetTexts[i].gameObject.SetActive(isShow);
            if (!isShow)
            {
                continue;
            }
            ObjectiveProgress condition = conditions[i];
            ListView targetView = targetViews[i];
            targetView.ClearItem(false);
            for (int j = 0; j < condition.objectiveIcons.Count; ++j)
            {
                GameObject icon = targetView.PopItemFromCacheOrCreateFromModel();
                icon.GetComponent<Image>().sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ObjectiveIcon/" + condition.objectiveIcons[j]);
                targetView.AddItem(icon);
            }
            targetTexts[i].text = condition.displayText;
            _showTargets.Add(targetView);
        }
        if (conditions.Count > targetViews.Count)
        {
            Log.Error("LevelConditions SetShowTargetData error: " + conditions.Count + " goals for " + targetViews.Count + " slots");
        }
    }

    /// <summary>
    /// The icon lists of the shown goals, in goal order.
    /// </summary>
    public List<ListView> GetShowTarget()
    {
        return _showTargets;
    }

    public Text GetText(int index)
    {
        return targetTexts[index];
    }
}
