/*
 * Lists the player's open achievements and shows a reward panel when one is claimed.
 * Initialisation subscribes to RefreshAchievementListArg, raises refresh events for a few
 * treasure-level achievements and applies the iPad layout. Opening the view, and any refresh event
 * without specific ids, runs the RefreshAchievementList coroutine, which rebuilds every row from
 * user data and configuration. A refresh event with ids only redraws the matching rows that
 * already exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using calmefen;
using calmefen.Base;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Hex4;


public class AchievementView_UGUI : MonoBehaviour
{
	public ListView achievementList;
	public GameObject GetRewardPanel;
	public Image GetRewardIcon;
	public Text GetRewardNum;
	public Text GetRewardText;
	public Animator animator_GetRewardPanel;
	public GameObject closeBt;
	public GameObject scrollBar;

	/// <summary>
	/// Rows in display order, rebuilt from scratch by each full refresh.
	/// </summary>
	private List<AchievementData> displayAchievements = new List<AchievementData>();
	public float getPanelSmallSpeed = 0.7f;

	public void OnUIInit(BaseEventArg arg)
	{
		gameObject.AddEvent<UIEventArgs.RefreshAchievementListArg>(OnRefreshAchievementList);
		CheckTreasureAchievement();
		ForIpad();
		GetRewardPanel.SetActive(false);
		animator_GetRewardPanel.speed = getPanelSmallSpeed;
	}

	private void CheckTreasureAchievement()
	{
		//以下代码是为了补偿之前关卡设计改版之前完成的宝物通关成就。
		//目前是通关宝物关就解锁宝物，所以我们检索了所有的成就，如果已经通关某一个宝物关，对应的宝物开放成就还没有完成，那么就会发送一个通关宝物关的通知。
		if(ModelInstance.Instance.user.GetLevelData(5003).score>0&&ModelInstance.Instance.user.achievementDatas.ContainsKey(601)&&
		   ModelInstance.Instance.user.achievementDatas[601].isComplete==false)
		{
			// Each check pairs a level with an achievement. When the level has a positive score,
			// and the achievement exists in user data and is not complete, an
			// AchievementDataRefresh naming that level is raised.
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Special_Level,5003));
		}

		if(ModelInstance.Instance.user.GetLevelData(5006).score>0&&ModelInstance.Instance.user.achievementDatas.ContainsKey(602)&&
		   ModelInstance.Instance.user.achievementDatas[602].isComplete==false)
		{
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Special_Level,5006));
		}

		if(ModelInstance.Instance.user.GetLevelData(5009).score>0&&ModelInstance.Instance.user.achievementDatas.ContainsKey(603)&&
		   ModelInstance.Instance.user.achievementDatas[603].isComplete==false)
		{
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Special_Level,5009));
		}

		if(ModelInstance.Instance.user.GetLevelData(5012).score>0&&ModelInstance.Instance.user.achievementDatas.ContainsKey(604)&&
		   ModelInstance.Instance.user.achievementDatas[604].isComplete==false)
		{
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Special_Level,5012));
		}

		if(ModelInstance.Instance.user.GetLevelData(5015).score>0&&ModelInstance.Instance.user.achievementDatas.ContainsKey(605)&&
		   ModelInstance.Instance.user.achievementDatas[605].isComplete==false)
		{
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Special_Level,5015));
		}
	}

	public void OnUIOpen(BaseEventArg arg)
	{
		// The list is built in a coroutine whose first step waits for the end of the frame, so
		// opening the view does not build it right away.
		this.StartCoroutine(RefreshAchievementList());
	}

	public void WillUIPopup(BaseEventArg arg)
	{
		// Back closes the reward panel before the view itself, so one back press dismisses one
		// layer.
		if (GetRewardPanel.activeInHierarchy)
		{
			OnClickCloseGetRewardPanel();
		}
		else
		{
			OnClickClose();
		}
	}

	private void OnRefreshAchievementList(object sender, BaseEventArg arg)
	{
		UIEventArgs.RefreshAchievementListArg argNew = arg as UIEventArgs.RefreshAchievementListArg;
		//是否显示奖励提示UI
		if (argNew.getAchievementId != 0)
		{
			IAchievement achievementConfig = ModelInstance.Instance.achievementConfig.GetAchievementConfig(argNew.getAchievementId);
			if (achievementConfig != null)
			{
				GetRewardPanel.SetActive(true);
				RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(achievementConfig.rewardId);
				GetRewardIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" +  rewardInfo.icon); 
				GetRewardNum.text = "x" + rewardInfo.amount.ToString();
				GetRewardText.text = Localization.GetTextFormat(rewardInfo.description);
			}
		}

		if (argNew.onlyRefreshAchievementIDs.Count > 0)
		{
			//刷新指定的成就
			RefreshTargetAchievements(argNew.onlyRefreshAchievementIDs);
		}
		else
		{
			//全部刷新刷新Item
			this.StartCoroutine(RefreshAchievementList());
		}
	}

	private void RefreshTargetAchievements(List<int> onlyRefreshAchievementIDs)
	{
		// Only rows already in the list are touched. An id that has no row is ignored.
		for (int i = achievementList.Count - 1; i >= 0; i--)
		{
			AchievementViewItem_UGUI itemView = achievementList.GetItem(i).GetComponent<AchievementViewItem_UGUI>();
			if (onlyRefreshAchievementIDs.Contains(itemView.achievementData.id))
			{
				itemView.RefreshSelf();
			}
		}
	}

	private IEnumerator RefreshAchievementList()
	{
		yield return new WaitForEndOfFrame();

		displayAchievements.Clear();

		Dictionary<int, AchievementData> achievementDatas = ModelInstance.Instance.user.achievementDatas;
		Dictionary<int, List<IAchievement>> achievementTypeConfigs = ModelInstance.Instance.achievementConfig.GetAchievementTypeConfigs();
		foreach (var iter in achievementTypeConfigs)
		{
			// For each achievement type, the configs are scanned in order, the first one the
			// player has not cleared is taken, and then the loop breaks. So each type adds at most
			// one row, and an id with no user record gets a new AchievementData. Types whose
			// configs are all cleared or filtered out by platform add nothing.
			for (int i = 0; i < iter.Value.Count; i++)
			{
				IAchievement achieveConfigTemp = iter.Value[i];
				//仅在Android平台显示的成就
				if (achieveConfigTemp.type == (int)Achievement.Achievement_Type.Achievement_Type_Share_Android && Application.platform != RuntimePlatform.Android)
					continue;
				//仅在IOS平台显示的成就
				if (achieveConfigTemp.type == (int)Achievement.Achievement_Type.Achievement_Type_Share_IOS && Application.platform != RuntimePlatform.IPhonePlayer)
					continue;

				AchievementData achievementData = null;
				if (!achievementDatas.TryGetValue(achieveConfigTemp.id, out achievementData))
				{
					achievementData = new AchievementData(achieveConfigTemp.id);
					displayAchievements.Add(achievementData);
					break;
				}
				else if (!achievementData.isClear)
				{
					displayAchievements.Add(achievementData);
					break;
				}
			}
		}


		//-排序
		//--id 小的排在前
		//--状态 已完成的排在最上
		displayAchievements.Sort(new Comparison<AchievementData>(SortAchievementList));
		// Each completed entry is moved to index 0, which reverses their order: after the id sort,
		// [1, 2c, 3, 4c] becomes [4c, 2c, 1, 3]. Moving an item forward shifts an already visited
		// item into slot i, so no entry is skipped.
		for (int i = 0; i < displayAchievements.Count; i++)
		{
			if (displayAchievements[i].isComplete)
			{
				var complete = displayAchievements[i];
				displayAchievements.RemoveAt(i);
				displayAchievements.Insert(0, complete);
			}
		}

		//限时任务排列在最前面，其中已完成的在最上
		for (int i = 0; i < displayAchievements.Count; i++)
		{
			// The same move-to-front pass runs for limited-time entries, then for entries that are
			// both limited-time and complete, so the last pass decides the top of the list. Each
			// pass reverses the relative order of the entries it moves.
			if (ModelInstance.Instance.achievementConfig.GetAchievementConfig(displayAchievements[i].id).isLimitedTime)
			{
				var complete = displayAchievements[i];
				displayAchievements.RemoveAt(i);
				displayAchievements.Insert(0, complete);
			}
		}
		for (int i = 0; i < displayAchievements.Count; i++)
		{
			if (ModelInstance.Instance.achievementConfig.GetAchievementConfig(displayAchievements[i].id).isLimitedTime&&displayAchievements[i].isComplete)
			{
				var complete = displayAchievements[i];
				displayAchievements.RemoveAt(i);
				displayAchievements.Insert(0, complete);
			}
		}


		//create item
		achievementList.ClearItem(false);
		// Old rows are cleared first, and each entry takes a cached or newly created item from the
		// list model before it is added.
		for (int i = 0; i < displayAchievements.Count; i++)
		{
			GameObject item = achievementList.PopItemFromCacheOrCreateFromModel();
			AchievementViewItem_UGUI itemView = item.GetComponent<AchievementViewItem_UGUI>();
			itemView.SetData(displayAchievements[i]);
			achievementList.AddItem(item);
		}

		//由于分享这里需要去实时更新邀请好友人数眼前，所以需要加下句话发送事件刷新一下
		this.InvokeEvent(new GameDataEventArgs.AchievementRefreshInviteFriendsCount());
		// After the rows exist, a save event is raised as well as the invite-count refresh
		// described above.
		this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
	}
	private int SortAchievementList(AchievementData a, AchievementData b)
	{
		// Ascending by id. This only sets the starting order, since the passes afterwards regroup
		// the list.
		return a.id.CompareTo(b.id);
	}

	//iPad适配
	private void ForIpad()
	{
		// Wide screens move the close button and scroll bar: 2048x1536 gives 1.33 and qualifies,
		// while 1920x1080 gives 1.78 and keeps the default layout.
		if(1.0f*Screen.height/Screen.width<=1.4f)
		{
			closeBt.GetComponent<RectTransform>().anchoredPosition = new Vector3(660,899,0);
			scrollBar.GetComponent<RectTransform>().anchoredPosition=new Vector3(670,6,0);
		}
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

	public void OnClickCloseGetRewardPanel()
	{
		ModelInstance.Instance.audioService.Play(AudioId.NeutralButton);
		// The sound plays at once, while the panel's close animation is handed to Loom's
		// close-button queue.
		Loom.QueueOnMainThreadForCloseButton(()=>
		{
			GlobalGameFunction.PlaySmallViewCloseAnimation(GetRewardPanel);
		});
	}

	public void OnClickClose()
	{
		ModelInstance.Instance.audioService.Play(AudioId.PositiveButton);
		Loom.QueueOnMainThreadForCloseButton(()=>
		{
			GlobalGameFunction.PlayLargeViewCloseAnimation(gameObject);
		});
	}

	/// <summary>
	/// Animation呼叫
	/// </summary>
	public void LargeViewClose()
	{
		// Final close step, kept separate from OnClickClose, which only starts the close
		// animation.
		UIManager.CloseUI<AchievementView_UGUI>();
	}

	private void OnDestroy()
	{
		// Pairs with the AddEvent call in OnUIInit.
		gameObject.RemoveAllEvent();
	}
}
