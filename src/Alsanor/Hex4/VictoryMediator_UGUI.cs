/*
 * On a win, it checks whether the current level first unlocks a picture book. On a request to show
 * the rank view, it asks the pitaya service for the current level's rank list and forwards the
 * parsed rows through a refresh event. The rank type follows the level category, and a level of
 * any other category is logged without sending a request.
 */
using System;
using System.Collections.Generic;
using calmefen.Base;
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>
	///     VictoryMediator : UGUIMediator
	/// </summary>
	public class VictoryMediator_UGUI : IMediator_UGUI
	{
		[Inject]
		public ILevelList levelList{get;set;}

		[Inject]
		public Pitaya.Services.IPitayaService pitaya{get;set;}

		/// <summary>
		///     On view register
		/// </summary>
		public void OnRegister()
		{
			this.AddEvent<GamingEventArgs.GameWinArg>(OnGameWinCallBack);

            //VictoryView手动打开时，请求向服务器拉排名列表
            this.AddEvent<UIEventArgs.RequestShowVictoryRankViewArg>(OnShowRankListCallBack);
		}

		/// <summary>
		///     On view remove
		/// </summary>
		public void OnRemove()
		{
		}

		void OnGameWinCallBack(object sender , BaseEventArg arg)
		{
			var currentLevelId = ModelInstance.Instance.levelListService.currentLevelIndex;
			PictureBookConfig.CheckFirstUnlockPictureBookByLevelID(currentLevelId);
		}
	
        public void OnShowRankListCallBack(object sender, BaseEventArg arg)
        {
            FetchScoreRank();
        }
        //Sumikko name and head count
        string[] npcNames = new string[]
        {
            "sumikko_name_1000",
            "sumikko_name_2000",
            "sumikko_name_3000",
            "sumikko_name_4000",
            "sumikko_name_5000",
        };
        /// <summary>
        /// Pairs with npcNames by index, five entries each: the first name goes with head 2.
        /// </summary>
        int[] npcHeads = new int[]
        {
            2, 6, 3, 4, 5
        };

        /// <summary>
        /// Fetch当前游戏关卡内所有玩家的排名
        /// </summary>
        void FetchScoreRank()
        {
            //当前所在关卡id
            int levelId = ModelInstance.Instance.levelListService.currentLevelIndex;
            string rankType = string.Empty;
            // Categories are tested in order main, treasure, event, and the first match sets the
            // rank type.
            if (LevelType.IsMainLevel(levelId))
            {
                rankType = GlobalConstants.LevelRankType.MainLevel;
            }
            else if (LevelType.IsTreasureLevel(levelId))
            {
                rankType = GlobalConstants.LevelRankType.TreasureLevel;
            }
            else if(LevelType.IsEventLevel(levelId))
            {
                rankType = GlobalConstants.LevelRankType.EventLevel;
            }
            else
            {
                calmefen.Log.Error("VicotoryMediator_UGUI FetchScoreRank error: unsupport level=" + levelId);
                return;
            }

            // Asks for at most MAX_LEVLE_RANK_SHOW_COUNT rows; the result arrives later in
            // FetchScoreRankCallback.
            pitaya.GetLevelRankList(rankType, GlobalConstants.MAX_LEVLE_RANK_SHOW_COUNT, levelId, 0, new Pitaya.Services.RestfulCallback(FetchScoreRankCallback));
        }

        void FetchScoreRankCallback(string json)
        {
            try
            {
                var node = JSON.Deserialize(json);
                if (null == node)
                {
                    return;
                }
               
                // A missing status reads as 0, so it is dropped just like any other status that is
                // not 200.
                var status = node.GetInt("status", 0);
                if (status != 200)
			   {
                    return;
                }
                List<LevelRankData> rankDatas = new List<LevelRankData>();

                var nodeArr = node.GetCollection("data",null);
                for (int i = 0; i < nodeArr.Count; i++)
                {
                    var itemNode = nodeArr[i];
                    int score = itemNode["score"].AsInt();
                    // Rows with a score of zero or less are dropped: scores of 120, 0 and 45 yield
                    // two rows.
                    if (score <= 0)
                    {
                        continue;
                    }
                    //数据转换
                    LevelRankData borderItem = new LevelRankData();
                    borderItem.score = score;
                    borderItem.user_id = itemNode["user_id"].AsString();
                    borderItem.avatar = itemNode["avatar"].AsInt();
                    borderItem.name = itemNode["name"].AsString();
                    borderItem.faceBookID = itemNode["fb_id"].AsString();
                    borderItem.rank = itemNode["rank"].AsInt();
                    rankDatas.Add(borderItem);
                }

                // The refresh event is raised only when an event id is registered for
                // RefreshVictoryRankListArg.
                if (EventManager.HasEventID<UIEventArgs.RefreshVictoryRankListArg>())
                {
                    this.InvokeEvent(new UIEventArgs.RefreshVictoryRankListArg() {rankDatas = rankDatas});
			    }

            }
            catch (Exception ex)
            {
                // Any exception while parsing is logged together with the exception, and no rank
                // event is raised.
                calmefen.Log.Error("VictoryMediator FetchScoreRankCallback error: can't parse json e=" + ex);
            }
        }
    }
}
