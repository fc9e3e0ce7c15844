/*
 * Offers the player extra moves after losing a level, or leads on to the defeat view. Opening or
 * resuming rebuilds the row of remaining objectives and the step count and price labels, and loops
 * the avatar animation. Continue checks the currency on the Loom button queue. If there is enough,
 * it plays the avatar's continue animation, whose completion raises the buy-step and resume
 * events. Giving up closes with the small-view animation, after a confirmation that clears
 * progress on serial levels.
 */
using UnityEngine;
using System.Collections.Generic;
using calmefen;
using UnityEngine.UI;
using System.Collections;
using calmefen.Base;
using Spine;
using Spine.Unity;
using Alsanor.Hex4;
using Alsanor.Utils;

public class ContinueView_UGUI : MonoBehaviour 
{
	public Button continueButton;
	float GroupMargin = 200;
	public GameObject conditionModel;
	public GameObject defeatOffsetNode;
	public Text textPerBuyStepCount;
	public Text textPerBuyStepDiamondCost;
	public SkeletonGraphic spineAvatar;
	private bool isContinueAnimation;

	public void OnUIOpen(BaseEventArg arg) 
	{
		RefreshView ();
	}
	public void OnUIResume(BaseEventArg arg) 
	{
		RefreshView ();
	}
	public void WillUIPopup(BaseEventArg arg) 
	{
		OnClickGiveUp ();
	}

	public void OnClickContinue()
	{
		// The flag and the disabled button stop repeated taps from starting a second purchase
		// while the animation runs. A shortfall re-enables the button and opens the not-enough
		// view instead.
		if (!isContinueAnimation) {
			continueButton.interactable = false;
			Loom.QueueOnMainThreadForDefaultButton (() => {
				var cost = ModelInstance.Instance.user.GetCurrentBuyStepDiamondCost ();
				if (ModelInstance.Instance.user.currency >= cost) {
					ModelInstance.Instance.audioService.Play (AudioId.BuyStep, 0.26f, true);
					spineAvatar.AnimationState.Complete += OnContinueAnimationEndCallBack;
					GlobalGameFunction.PlaySpineAnimationSafe (spineAvatar, "continue_up");
					isContinueAnimation = true;
				} else {
					continueButton.interactable = true;
					UIManager.OpenUI <NotEnoughView_UGUI> (new UIViewArgs.OpenNotEnoughViewArg(){
						notEnoughType = UIViewArgs.OpenNotEnoughViewArg.NotEnoughType.ruby
					});
				}

			});
		}
	}

	public void OnClickGiveUp ()
	{
		ModelInstance.Instance.audioService.Play (AudioId.PositiveButton, 0.26f, true);

		int curLevelID = ModelInstance.Instance.levelListService.currentLevelIndex;

		if (LevelType.IsSerialLevel(curLevelID))
		{
			UIManager.OpenUI <PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg(){
				viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
				content = "serial_quit_hint",
				onClickConfirmOKCallBack = () => {
					// Progress is cleared and the view closed only from the confirm callback; the
					// early return keeps the plain close below from running.
					SerialLevelConfig.ClearProgress(SerialLevelConfig.GetSerialID(curLevelID));
					GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);
					
					Loom.QueueOnMainThread(() => {
						Destroy(spineAvatar);
					});
				}
			});
			return;
		}
		
		GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);

		Loom.QueueOnMainThread(() => {
			Destroy(spineAvatar);
		});
	}

	/// <summary>
	/// Closing this view always opens the defeat view after it.
	/// </summary>
	public void SmallViewClose() {
		UIManager.CloseUI <ContinueView_UGUI>();
		UIManager.OpenUI <DefeatView_UGUI>();
	}

	void OnContinueAnimationEndCallBack(Spine.TrackEntry entry)
	{
		continueButton.interactable = true;
		isContinueAnimation = false;
		// The handler unsubscribes itself so a later animation completion does not buy steps
		// again.
		spineAvatar.AnimationState.Complete -= OnContinueAnimationEndCallBack;
		int buyStepDiamondCost = 0;
		// Values are read back from the labels. When the cost label holds the localised free text,
		// TryParse fails and the cost sent is 0.
		int.TryParse (textPerBuyStepDiamondCost.text, out buyStepDiamondCost);
		this.gameObject.InvokeEvent (new GameDataEventArgs.BuyGameStepArg(){buyStepCount = ExtensionString.ToInt(textPerBuyStepCount.text, 0), buyStepDiamondCost = buyStepDiamondCost});
		this.gameObject.InvokeEvent (new GamingEventArgs.GamePauseResumeGoOnArg());

		var controller = UIManager.GetUIComponent <GameSkillView_UGUI>();
		// Restores the skill-ready marker that RefreshView hid, using the skill view's stored
		// charge state.
		controller.skillReady.gameObject.SetActive (controller._isEnergStorageComplete);
	}

	public void OnGiveUpAnimationEndCallBack(Spine.TrackEntry entry)
	{
		spineAvatar.AnimationState.Complete -= OnGiveUpAnimationEndCallBack;
		GlobalGameFunction.PlaySmallViewCloseAnimation(this.gameObject);

		Loom.QueueOnMainThread(() => {
			Destroy(spineAvatar);
		});
	}

	private void RefreshView()
	{
		var controller = UIManager.GetUIComponent <GameSkillView_UGUI>();
		controller.skillReady.gameObject.SetActive (false);

		continueButton.interactable = true;

		ISettings setting = ModelInstance.Instance.settings;
		IUser user = ModelInstance.Instance.user;
		IList<ObjectiveProgress> progress = LevelObjectiveSingleton.Instance.GetLevelCurrentObjectiveProgress ();

		Vector3 currentPosition = conditionModel.transform.localPosition;
		// Objectives are laid out centred on the template in 200-unit steps. Odd counts use whole
		// offsets: three give x -200, 0, 200. Even counts shift by half a step: two give -100 and
		// 100, and four give -300, -100, 100, 300.
		int groupLength = progress.Count / 2;
		conditionModel.SetActive (false);
		for (int i = 0; i < progress.Count; i++) 
		{
			ObjectiveProgress condition = progress [i];
			// An objective with no icons is logged and skipped, leaving its slot in the layout
			// empty.
			if (condition.objectiveIcons.Count == 0)
			{
				calmefen.Log.Error("ContinueView_UGUI error: objectiveIcons is missing !");
				continue;
			}

			GameObject copyObject = GameObject.Instantiate(conditionModel);
			ContinueConditionItem copyItem = copyObject.GetComponent<ContinueConditionItem>();

			calmefen.UnityHelper.ChangeParentLocalPosition(copyObject, conditionModel.transform.parent.gameObject);
			copyObject.SetActive (true);

			int groupOffset = i - groupLength;
			float innerGroupMargin = 0;
			if (progress.Count % 2 == 0) {
				innerGroupMargin = i < groupLength ? -GroupMargin : GroupMargin;
				innerGroupMargin /= 2;
				if (i < groupLength)
					groupOffset++;
			}

			copyObject.transform.localPosition = new Vector3(groupOffset * GroupMargin + innerGroupMargin, 0) + conditionModel.transform.localPosition;
			
			copyItem.UpdateCondition (condition, conditionModel);
		}

		textPerBuyStepCount.text = "+" + user.GetCurrentBuyStepCount ();
		// The first purchase in a level shows the localised free text instead of a price.
		if (user.isFirstBuyStepInLevel) {
			textPerBuyStepDiamondCost.text = calmefen.Base.Localization.GetText("buy_step_cost_free");
		} else {
			textPerBuyStepDiamondCost.text = user.GetCurrentBuyStepDiamondCost().ToString();
		}

		GlobalGameFunction.PlaySpineAnimationSafe (spineAvatar, "continue_loop", true);
	}
}
