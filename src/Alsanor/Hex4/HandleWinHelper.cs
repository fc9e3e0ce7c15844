/*
 * Records the result of a cleared level. It computes the stars, stores the score and stars on the
 * round stats and user, and grants energy and unlock progress on a first clear. It grants coins,
 * scaled by the coin-up activity, and unlocks event rewards. It also totals stars and avatars for
 * the achievement events. UpdateLevelDataAtLastHurrahFinished rewrites only the score and stars
 * after the last hurrah.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvleRix.Data;
using UnityEngine;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class HandleWinHelper
	{
		public HandleWinHelper () {}

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IScore score {get;set;}

		[Inject]
		public ILevelList levelList {get;set;}

		[Inject]
		public IRoundStats roundStats {get;set;}

		[Inject]
		public IUIState uiState {get;set;}

		[Inject]
		public IActivityConfig activity {get;set;}

		public void UpdateLevelDataAtTargetClear()
		{
			// Stars are floored at 1, so a cleared level never records 0 stars, even with a score
			// below the first threshold.
			int stars = levelList.level.GetStarsForScore(score.amount);
			if (stars < 1)
			{
				stars = 1;
			}

			roundStats.score = score.amount;
			roundStats.stars = stars;
			// These are reset so they only hold values when this clear is a first clear or a star
			// improvement.
			user.newLevelIndex = 0;
			user.newLevelStars = 0;

			LevelData levelData = new LevelData();
			levelData.levelNum = levelList.currentLevelIndex;
			levelData.score = score.amount;
			levelData.star = stars;
            // The stored data is read before SetLevelData overwrites it at the end. The
            // comparisons below depend on this order.
            LevelData oldLevelData = user.GetLevelData(levelList.currentLevelIndex);
            int levelIndex = ModelInstance.Instance.levelListService.currentLevelIndex;
            ICustomLevel customLevel = ModelInstance.Instance.customLevelDic.GetItemByLevel(levelIndex);

            // A stored score of 0 counts as a first clear. Energy goes up by 1 but is capped: with
            // energy 5 and a cap of 5, it stays 5.
            if (oldLevelData.score == 0)
			{
				user.newLevelIndex = levelList.currentLevelIndex;
				user.newLevelStars = stars;
				user.energy += 1;
				user.energy = Math.Min ( GameMediator_UGUI.Instance.maxEnergyBeforeStartGame, user.energy);
                uiState.victoryView.firstClearedRewardCount = customLevel.first_award;

                if (LevelType.IsMainLevel (ModelInstance.Instance.levelListService.currentLevelIndex)) {
					try
					{
						// The next level index (current + 1) is passed, and a failure is only
						// logged as a warning.
						PitayaData.SetLevel (ModelInstance.Instance.levelListService.currentLevelIndex + 1);
					}
					catch (Exception e)
					{
						Log.Warning("Failed to SetLevel PitayaData : " + e.Message, string.Empty);
					}
				}
			}
			else if(stars > oldLevelData.star)
			{
				user.newLevelStars = stars;
			}

            // The level coin award and the first-clear reward are both scaled by the activity
            // rate. The first-clear reward is scaled in place, and the two are sent as one coin
            // reward.
            int coinAward = CheckCoinUpActivity(customLevel.coin_award);
            uiState.victoryView.firstClearedRewardCount = CheckCoinUpActivity(uiState.victoryView.firstClearedRewardCount);
            this.InvokeEvent(new GameDataEventArgs.BaseRewardHandleArg()
            {
				rewardType = RewardConfig.RewardType.Coin,
				rewardCount = coinAward + uiState.victoryView.firstClearedRewardCount
			});

            if (LevelType.IsEventLevel(levelIndex))
            {
                int unlockRewardIndex = EventRewardConfig.UnlockRewardByLevelId(levelIndex);
                // -1 means this event level unlocks no reward, so no reward events are raised.
                if (unlockRewardIndex != -1)
                {
                    List<int> eventRewardIds = EventRewardConfig.GetEventRewardInfo(unlockRewardIndex).rewardIds;
                    foreach (var item in eventRewardIds)
                    {
                        this.InvokeEvent(new GameDataEventArgs.RewardHandleArg()
						{
                            rewardInfo = RewardConfig.GetRewardInfoByID(item)
						});
                    }
                    user.newGetEventRewardIds.Add(unlockRewardIndex);
                    user.AddEventRewardId(unlockRewardIndex);
                }
            }
			// The level's record is overwritten with this run's score and stars.
			user.SetLevelData(levelList.currentLevelIndex, levelData);

			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Level, levelList.currentLevelIndex, true));
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Pass_Special_Level, levelList.currentLevelIndex, true));
		}

		/// <summary>
		/// Recomputes the stars from the score after the last hurrah, with the same floor of 1. It
		/// overwrites the round stats and level record but grants no rewards.
		/// </summary>
		public void UpdateLevelDataAtLastHurrahFinished()
		{
			int stars = levelList.level.GetStarsForScore(score.amount);
			if (stars < 1)
			{
				stars = 1;
			}
			roundStats.score = score.amount;
			roundStats.stars = stars;
			
			LevelData levelData = new LevelData();
			levelData.levelNum = levelList.currentLevelIndex;
			levelData.score = score.amount;
			levelData.star = stars;
			user.SetLevelData(levelList.currentLevelIndex, levelData);
		}

		/// <summary>
		/// ゲームクリアのアチーブメントによるデータを集計。
		/// </summary>
		public void UpdateWinAchievementData()
		{
			//通常星の取得数をアチーブ
			int starCount = 0;
			List<LevelData> mainLevelDatas = user.GetAllMainLevelData();
			foreach (LevelData levelData in mainLevelDatas)
			{
				starCount += levelData.star;
			}
			
			//イベント星獲得数を集計
			Dictionary<int, List<LevelData>> eventLevelDatas = user.GetAllEventLevelData();
			foreach (KeyValuePair<int, List<LevelData>> pair in eventLevelDatas)
			{
				List<LevelData> levelDatas = pair.Value;
				foreach (LevelData levelData in levelDatas)
				{
					starCount += levelData.star;
				}
			}
			
			// The save event is raised after both refresh events.
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Star, starCount, true));
			this.InvokeEvent(new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Avatar, user.GetAvatarList().Count, true));
			this.InvokeEvent(new GameDataEventArgs.AchievementSaveArg());
		}

		// コイン増量Activityの拡張ラインを返す
		public int CheckCoinUpActivity(int gameCoin)
		{
			if (activity.IsOpenedActivity(ActivityType.LevelCoinUp))
			{
				// Example: with rate 50, 100 coins become 150. With rate 25, 7 coins become 8.75,
				// which the int cast truncates to 8.
				return (int)(gameCoin * ((100 + activity.levelCoinUpRate) / 100f));
			}
			else
			{
				return gameCoin;
			}
		}
	}
}
