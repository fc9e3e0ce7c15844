/*
 * Shows one level objective: its first icon and display text on this item, plus one clone per
 * extra icon placed to the right. An objective with no icons leaves the item unchanged.
 */
using calmefen;
using UnityEngine;
using UnityEngine.UI;
using calmefen.Base;
using Alsanor.Hex4;

public class ContinueConditionItem : MonoBehaviour 
{
	public Image Icon;
	public Text Value;
	float InnerGroupMargin = 40;

	public void UpdateCondition(ObjectiveProgress condition, GameObject prefab )
	{
		if (condition.objectiveIcons.Count == 0)
		{
			return;
		}

		SetConditionIcon (condition.objectiveIcons [0]);
		for (int i = 1; i < condition.objectiveIcons.Count; i++) 
		{
			// Extra icons are clones of the given template with their text hidden, parented here
			// and spaced 40 units apart; with three icons the copies sit at x 40 and 80.
			GameObject copyObject = GameObject.Instantiate(prefab.gameObject);
			ContinueConditionItem copyItem = copyObject.GetComponent<ContinueConditionItem>();
			copyObject.SetActive(true);
			copyItem.Value.gameObject.SetActive(false);

			calmefen.UnityHelper.ChangeParentLocalPosition(copyObject.gameObject, this.gameObject);
			copyItem.SetConditionIcon(condition.objectiveIcons [i]);

			copyObject.transform.localPosition = new Vector3(i * InnerGroupMargin, 0);
		}

		Value.text = condition.displayText;
	}

	public void SetConditionIcon(string objectiveIconName)
	{
		Icon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite> ("Kikirara/ObjectiveIcon/" + objectiveIconName);
	}
}
