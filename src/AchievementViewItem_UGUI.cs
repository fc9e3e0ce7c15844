/*
 * Fills one row of the achievement list from a user progress record and its configuration. SetData
 * looks the configuration up by id and then draws the row with RefreshSelf, which can be called
 * again later to redraw from the same record. OnClickGet raises an AchievementGetArg event once
 * progress has reached the target count.
 */
using UnityEngine;
using UnityEngine.UI;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;


public class AchievementViewItem_UGUI : MonoBehaviour
{
	public AchievementData achievementData;
	public Image rewardIcon;
	public Image imageNormalBg;
	public Image imageCompletedBg;
	public Text rewardNum;
	public Text name;
	public Slider progress;
	public Text progressText;
	public GameObject finishBtnObj;
	public GameObject clearObj;
	public GameObject limitedTimeFlag;
	private IAchievement achievementConfig;

	public void SetData(AchievementData achievementData)
	{
		this.achievementData = achievementData;
		// Cached for RefreshSelf and OnClickGet. If the lookup fails, the row is left undrawn, and
		// RefreshSelf relies on this field being set.
		this.achievementConfig = ModelInstance.Instance.achievementConfig.GetAchievementConfig(achievementData.id);
		if (achievementConfig == null)
		{
			Debug.LogError("Get AchievementConfig Error!");
			return;
		}
		RefreshSelf();
		
	}

	public void RefreshSelf()
	{
		RewardConfig.RewardInfo rewardInfo = RewardConfig.GetRewardInfoByID(achievementConfig.rewardId);
		rewardIcon.sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ItemImage/" +  rewardInfo.icon); 
		rewardNum.text = "x" + rewardInfo.amount.ToString();

		//特殊处理代码
		if(achievementConfig.type==(int)Achievement.Achievement_Type.Achievement_Type_Open_Treasure_Level)
		{
			int count=achievementConfig.count;
			// For this type the count can be a treasure level id, which is shown as the id that
			// TreasureConfig gives for unlocking it.
			if(LevelType.IsTreasureLevel(count))
				count=TreasureConfig.GetUnlockLevelID(count);
			name.text = Localization.GetTextFormat(achievementConfig.name, count);
		}
		else
		{
			name.text = Localization.GetTextFormat(achievementConfig.name, achievementConfig.count);
		}

		if (achievementConfig.JudgeComplete(achievementData.progressNum))
		{
			limitedTimeFlag.SetActive(achievementConfig.isLimitedTime);

			finishBtnObj.SetActive(true);
			clearObj.SetActive(true);
			progress.gameObject.SetActive(false);
			progressText.text = string.Empty;
		}
		else
		{
			finishBtnObj.SetActive(false);
			clearObj.SetActive(false);
			progress.gameObject.SetActive(true);
			limitedTimeFlag.SetActive(achievementConfig.isLimitedTime);

			//特殊处理
			if(achievementConfig.type==(int)Achievement.Achievement_Type.Achievement_Type_Open_Treasure_Level)
			{
				progress.value = 0;
				// Unfinished achievements of this type always show an empty bar and "0/1" rather
				// than their count.
				progressText.text = "0" + "/" + "1";
			}
			else
			{
				// Progress is clamped for display: progressNum 3 of count 10 gives 0.3 and "3/10",
				// while 7 of 5 gives 1 and "5/5".
				progress.value = Mathf.Clamp01(achievementData.progressNum / (float)achievementConfig.count);
				progressText.text = string.Format("{0}/{1}", Mathf.Min(achievementData.progressNum, achievementConfig.count), achievementConfig.count);
			}
		}

		// The backgrounds follow the clear marker set just above, so they switch with the
		// completed state.
		imageNormalBg.gameObject.SetActive(!clearObj.activeSelf);
		imageCompletedBg.gameObject.SetActive(clearObj.activeSelf);
	}

	public void OnClickGet()
	{
		Loom.QueueOnMainThreadForDefaultButton(() =>
		{
			// The check is made again inside the queued action, so a click does nothing unless
			// progress has reached the configured count.
			if (achievementData.progressNum >= achievementConfig.count)
			{
				GameDataEventArgs.AchievementGetArg arg = new GameDataEventArgs.AchievementGetArg();
				arg.achievementId = achievementData.id;
				gameObject.InvokeEvent(arg);
			}
		});
	}
}
