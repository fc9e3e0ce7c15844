/*
 * Shows the seven-day login bonus strip and, when asked, grants today's reward. OnUIInit creates
 * the item list. OnUIOpen reads the current day and reward flag, locks input, clones seven items
 * from the template, fills in their icons, counts and collected marks, then marks the current day.
 * Granting runs a Spine animation on the current item; its completion handler reveals the
 * collected icon and may open a reward popup.
 */
using calmefen;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using calmefen.Base;
using Spine;
using Spine.Unity;
using Alsanor.Hex4;

public class ContinousLoginBonusView_UGUI : MonoBehaviour
{
	public ScrollRect scrollView;
	public GameObject ItemModel;

	private const int TOTAL_NUM = 7;
	private int curLoginDay;
	private bool needPopup;
	private bool isReward;
	private RewardConfig.RewardInfo rewrdInfo;
	private LoginItem_UGUI curLoginItem;

	private List<GameObject> totalLoginItems;

	public void OnUIInit(BaseEventArg arg)
	{
		totalLoginItems = new List<GameObject> ();
	}

	public void OnUIOpen(BaseEventArg arg)
	{
		UIViewArgs.OpenContinousLoginBonusViewArg openArg = arg as UIViewArgs.OpenContinousLoginBonusViewArg;
		curLoginDay = openArg.curLoginDay;

		// A day of 0 or less stops here, before input is locked or any item is built.
		if (curLoginDay <= 0)
		{
			return;
		}
		isReward = openArg.isReward;
		BlockInput.Instance.LockUI (1);
		InitItem ();

		RefreshItem ();

		SetCurLoginItem ();
	}

	private void SetCurLoginItem()
	{
		// The list is zero-based, so curLoginDay must lie between 1 and 7; day 3 uses element 2.
		curLoginItem = totalLoginItems [curLoginDay - 1].GetComponent<LoginItem_UGUI>();
		curLoginItem.getBackground.SetActive (true);

		if (isReward) {
			HandleReward ();
		} else {
			curLoginItem.getIcon.SetActive (true);
		}
	}

	private void HandleReward()
	{
		needPopup = false;
		Dictionary<int, ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo> rewardInfo = ModelInstance.Instance.continousLoginBonusConfig.continousLoginBonusRewardInfos;
		ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo _rewardInfo;
		// Config is keyed by day number. An energy limit reward is passed on through
		// RewardHandleArg and later shown in a popup. Any other reward is sent as local mail only
		// when its mail ID is set. The user is saved in every case.
		if (rewardInfo.TryGetValue (curLoginDay, out _rewardInfo))
		{
			rewrdInfo = RewardConfig.GetRewardInfoByID (_rewardInfo.rewardId);
			if (rewrdInfo.rewardType == RewardConfig.RewardType.AddEnergyLimit) {
				needPopup = true;
				this.InvokeEvent(new GameDataEventArgs.RewardHandleArg(){rewardInfo = rewrdInfo});
			} else if (!string.IsNullOrEmpty(_rewardInfo.mid)) {
				ModelInstance.Instance.user.AddLocalMail(_rewardInfo.mid, -1, string.Empty, string.Empty);
			}
		}

		ModelInstance.Instance.saveUser.Dispatch (true);

		curLoginItem.getSpine.gameObject.SetActive (true);
		TrackEntry trackEntry = GlobalGameFunction.PlaySpineAnimationSafe (curLoginItem.getSpine, "animation", false);
		// The completion handler is attached to this non-looping track entry, so the icon swap and
		// popup wait until the animation finishes.
		trackEntry.Complete += this.SpineTrack_Complete;
	}

	private void SpineTrack_Complete (TrackEntry trackEntry)
	{
		curLoginItem.getIcon.SetActive (true);
		curLoginItem.getSpine.gameObject.SetActive (false);

		if (needPopup) {
			UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg(){
				viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.GetRewardDetal,
				propsInfo = rewrdInfo,
				content = rewrdInfo.description,
				propsIconName = rewrdInfo.icon,
				propsValue = rewrdInfo.amount.ToString()
			});
		}
	}

	private void RefreshItem()
	{
		// Scrolls so the current day is in view: day 4 gives 1 - 4/7, about 0.43, while day 1
		// stays at the top.
		if (curLoginDay > 1)
			scrollView.verticalNormalizedPosition = 1.0f - (float)curLoginDay / 7;
		else
			scrollView.verticalNormalizedPosition = 1;

		Dictionary<int, ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo> rewardInfo = ModelInstance.Instance.continousLoginBonusConfig.continousLoginBonusRewardInfos;

		ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo _rewardInfo;
		for (var i = 0; i < totalLoginItems.Count; ++i) 
		{
			LoginItem_UGUI OneLoginItem = totalLoginItems[i].GetComponent<LoginItem_UGUI>();
			if (rewardInfo.TryGetValue(i + 1, out _rewardInfo))
			{
				rewrdInfo = RewardConfig.GetRewardInfoByID (_rewardInfo.rewardId);
				OneLoginItem.rewardIcon.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite> ("Kikirara/ItemImage/" + rewrdInfo.icon);
				if (rewrdInfo.rewardType == RewardConfig.RewardType.AddEnergyLimit) {
					// Energy limit amounts are formatted with GetShowTime; other rewards show as
					// "x" followed by the amount.
					OneLoginItem.rewardCount.text = GlobalUtility.GetShowTime (rewrdInfo.amount);
				} else {
					OneLoginItem.rewardCount.text = "x" + rewrdInfo.amount.ToString();
				}
			}

			// Days before the current one are shown as collected: on day 4 items 0 to 2 are
			// marked, and the current item is marked later by SetCurLoginItem.
			if (i < curLoginDay - 1)
			{
				OneLoginItem.getBackground.SetActive (true);
				OneLoginItem.getIcon.SetActive (true);
			}
			else
			{
				OneLoginItem.getBackground.SetActive (false);
				OneLoginItem.getIcon.SetActive (false);
			}

			OneLoginItem.text.text = Localization.GetTextFormat ("continous_login_day", new object[] { i + 1 });
			OneLoginItem.getSpine.gameObject.SetActive (false);
		}
	}

	private void InitItem()
	{
		for (int i = 0; i < TOTAL_NUM; ++i) 
		{
			GameObject item = GameObject.Instantiate (ItemModel);
			item.transform.SetParent (scrollView.content);
			item.transform.localScale = Vector3.one;
			item.name = (i + 1).ToString ();
			totalLoginItems.Add (item);
		}
		// The first day has its arrow hidden. The template is deactivated only after cloning, so
		// the clones stay active.
		totalLoginItems [0].GetComponent<LoginItem_UGUI> ().arrow.SetActive (false);
		ItemModel.SetActive(false);
	}

	public void WillUIPopup(BaseEventArg arg) 
	{
		OnClickClose ();
	}

	public void OnUIHide(BaseEventArg arg) 
	{
	}

	public void OnUIResume(BaseEventArg arg) 
	{
	}

	public void OnUIClose(BaseEventArg arg) 
	{
	}

	public void OnClickClose()
	{
		GlobalGameFunction.PlayLargeViewCloseAnimation (this.gameObject);
	}

	public void LargeViewClose(){
		UIManager.CloseUI<ContinousLoginBonusView_UGUI>();
	}

	void OnDestroy()
	{
		this.gameObject.RemoveAllEvent ();
	}
}
