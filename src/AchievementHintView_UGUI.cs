/*
 * Shows newly cleared achievements as an animated hint banner, one at a time. Opening the view
 * adds the argument's ids to a shared list and shows the first one. Resuming only adds more ids.
 * Each DisplayNext call takes the head of the list, and once the list is empty the view closes
 * itself through UIManager.
 */
using calmefen;
using calmefen.Base;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;


[UILayer(UILayer.AutoPlay)]
public class AchievementHintView_UGUI : MonoBehaviour
{
	public Animation animation;
	public Image rewardIcon;
	public Text rewardNum;
	public Text desc;
	public GameObject content;
	/// <summary>
	/// Ids waiting to be shown, head first. OnUIOpen and OnUIResume fill it, and DisplayNext
	/// empties it.
	/// </summary>
	List<int> achievementClearList = new List<int>();

	private void Awake()
	{
	}

	private void Start()
	{
	}

	public void OnUIInit(BaseEventArg arg)
	{
	}

	public void OnUIOpen(BaseEventArg arg)
	{
		ForIPhoneX();
		UIViewArgs.OpenAchievementHintViewArg argNew = arg as UIViewArgs.OpenAchievementHintViewArg;
		achievementClearList.AddRange(argNew.clearAchievementIds);
		DisplayNext();
	}

	private void ForIPhoneX()
	{
		// Both screen sizes are ints, so the ratio truncates: 2436/1125 gives 2 and moves the
		// content, while 1920/1080 gives 1 and leaves it in place.
		if(Screen.height/Screen.width>=2)
		{
			content.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,1133);
		}
	}

	public void DisplayNext()
	{
		animation.Stop();
		// The banner is reset off-screen before the empty check, so the closing path also leaves
		// it hidden.
		animation.transform.localPosition = new Vector3(0, 1000, 0);
		if(achievementClearList.Count<=0)
		{
			UIManager.CloseUI<AchievementHintView_UGUI>();
			return;
		}

		IAchievement achievementConfig = ModelInstance.Instance.achievementConfig.GetAchievementConfig(achievementClearList[0]);
		RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(achievementConfig.rewardId);
		rewardIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" + rewardInfo.icon); 
		rewardNum.text = "x" + rewardInfo.amount.ToString();
		desc.text = Localization.GetTextFormat(achievementConfig.name,achievementConfig.count);
		animation.Play("Achievement_Hint");

		// The head is removed only after its banner has been filled and started.
		achievementClearList.RemoveAt(0);
	}

	public void OnUIHide(BaseEventArg arg)
	{
	}

	public void OnUIResume(BaseEventArg arg)
	{
		UIViewArgs.OpenAchievementHintViewArg argNew = arg as UIViewArgs.OpenAchievementHintViewArg;
		achievementClearList.AddRange(argNew.clearAchievementIds);
	}

	public void OnUIClose(BaseEventArg arg)
	{
	}

	private void OnDestroy()
	{
		gameObject.RemoveAllEvent();
	}
}
