/*
 * At round end, checks the round's results against puzzle missions grouped by type and awards
 * puzzle pics. Execute resets the shared state and calls the two CheckPuzzleMission overloads for
 * types 1 to 11 and 100. Both overloads apply the same level window, the same owned-pic, item and
 * mini filters and the same stored-progress rule, and both set needSave and newPicId. ShowNewPic
 * then schedules the save and, when a pic was awarded, the new-puzzle view, retaining the command
 * until those callbacks run.
 */
using strange.extensions.command.impl;using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class PuzzleMissionDone : Command
    {
		[Inject] public IUser user { get; set; }
		[Inject] public IMissionConfigList missionConfigs { get; set; }
        [Inject] public IPuzzleMissionConfigList puzzleMissionConfigs { get; set; }
        [Inject] public IObjectives objectives { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public IRoundStats roundStats { get; set; }
        [Inject] public ILevelList levelList { get; set; }
		[Inject] public IBoss boss { get; set; }
		[Inject] public ManagedViewEventSignal managedViewEvent { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public ICharacterInfoList characterInfoList { get; set; }
        [Inject] public TrackPuzzleSignal trackPuzzleSignal { get; set; }
        [Inject] public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }
        
		/// <summary>
		/// Target owned-pic counts per book index, read by AddPuzzleReward.
		/// </summary>
		private int[] picsOfBook = new int[]{100, 20, 20, 20, 20, 20, 20, 20};
		/// <summary>
		/// The last pic awarded in this run. When several pics are awarded, the later one
		/// overwrites the earlier.
		/// </summary>
		private int newPicId;
		private ILevel currLevel;
		private int currLevelIndex;
        private List<int> gotIds = new List<int>();
        private int miniChar;
        private bool needSave;
		public override void Execute()
        {
            needSave = false;
			newPicId = 0;
			currLevel = levelList.level;
			currLevelIndex = levelList.currentLevelIndex;
            // Types 1, 2 and 3 read objective counts. Type 1 takes the largest count, type 2 the
            // largest one-move count and type 3 the sum.
            CheckPuzzleMission(1, false, false);
            CheckPuzzleMission(2, true, false);
            CheckPuzzleMission(3, false, true);
            // Types 4 to 9 pass 0 as the parameter, so they match missions whose goalPara2 is
            // empty or contains 0.
            CheckPuzzleMission(4, 0, objectives.GetTotalSkillCount());
            CheckPuzzleMission(5, 0, score.amountBySkill);

 			// On a win the score is handed to the passive-skill data between the type-5 and type-6
 			// checks.
 			if(roundStats.result == RoundStats.Result.Won)
            {
				passiveSkillDataPerRound.AddScore(score);
            }

            CheckPuzzleMission(6, 0, score.amount);
 			CheckPuzzleMission(7, 0, roundStats.amountCascadesMax);
			
			if(currLevel.hasBoss)
            {
				CheckPuzzleMission(8, 0, objectives.GetTypeCount(ItemTypeId.BossHit));
				CheckPuzzleMission(9, 0, BossView.stunnedTimes);

			}

			// Types 10 and 11 pass the 1-based level number, so goalPara2 can tie them to listed
			// levels. Type 11 adds 1, and only on a win.
			CheckPuzzleMission(10, currLevelIndex + 1, roundStats.score);
			if(roundStats.result == RoundStats.Result.Won)
            {
				CheckPuzzleMission(11, currLevelIndex + 1, 1);
			}
            CheckPuzzleMission(100, false, false);
            ShowNewPic(newPicId);
		}

		/// <summary>
		/// Builds progress from the objective counts of each goalPara2 entry. An entry below 1000
		/// is an item type, and otherwise a color offset by 1000. One-move counts are used when
		/// one_move is set. With plus the entries are summed, and otherwise the largest is kept.
		/// Example: entries 1002 and 7 with counts 4 and 6 give 10 with plus and 6 without.
		/// </summary>
		private void CheckPuzzleMission(int mission_type, bool one_move, bool plus)
        {
			IList<IPuzzleMissionConfig> puzzleMissions = puzzleMissionConfigs.GetPuzzleMissionListByType(mission_type);
			MissionData missionData = user.missionData;
			int aleady_done = 0;
            int new_done = 0;

			foreach(IPuzzleMissionConfig puzzleMission in puzzleMissions)
            {
                // The window covers 1-based levels minLevel through maxLevel. For example,
                // minLevel 3 and maxLevel 5 accept indices 2, 3 and 4.
                if(currLevelIndex < puzzleMission.minLevel - 1 || currLevelIndex >= puzzleMission.maxLevel)
                {
                    continue;
                }

                if(puzzleMission.goalPara2.Count == 0 || user.IsGetPuzzlePic(puzzleMission.picId)
                    || !CheckItemsIsOK(puzzleMission.items) || !CheckMiniIsOK(puzzleMission.mini))
                {
                    continue;
                }
                
                int new_check_num = missionData.GetMissionData(puzzleMission.id);
                new_done = 0;
                aleady_done = 0;
                
                foreach(int i in puzzleMission.goalPara2)
                {
                    if(i < 1000)
                    {
                        if(one_move)
                        {
                            new_done = objectives.GetOMCTypeCount((ItemTypeId)i);
                        }
                        else
                        {
                            new_done = objectives.GetTypeCount((ItemTypeId)i);
                        }
                    }
                    else
                    {
                        if (one_move)
                        {
                            new_done = objectives.GetOMCColorCount((ColorId)(i - 1000));     
                        }                      
                        else
                        {
                            new_done = objectives.GetColorCount((ColorId)(i - 1000));
                        }
                    }
                    
                    if(plus)
                    {
                        aleady_done += new_done;                        
                    }
                    else
                    {
                        aleady_done = Mathf.Max(aleady_done, new_done);
                    }
                }

                // countType 1 replaces the stored progress with this round's value. Other count
                // types add this round's value to it.
                if(puzzleMission.countType == 1)
                {   
                    new_check_num = aleady_done;
                }
                else
                {
                    new_check_num += aleady_done;
                }

                // Reaching goalPara1 clears the stored progress, grants the pic and any page or
                // book award, records the pic for ShowNewPic and sends tracking. Otherwise the new
                // progress is stored.
                if(new_check_num >= puzzleMission.goalPara1)
                {
                    missionData.RemoveMissionData(puzzleMission.id);
                    user.AddPuzzlePic(puzzleMission.picId);
                    AddPuzzleReward(puzzleMission.picId);
                    newPicId = puzzleMission.picId;
                    trackPuzzleSignal.Dispatch(new TrackPuzzle.TrackPuzzleData {
                        picId = puzzleMission.picId
                    });
                }
                else
                {
                    missionData.SetMissionData(puzzleMission.id, new_check_num);
                }

                // Set for every mission that passes the filters, even when progress is zero.
                needSave = true;
			}
		}

		/// <summary>
		/// Uses done_times directly as this round's progress. An empty goalPara2 matches any
		/// mission_param.
		/// </summary>
		private void CheckPuzzleMission(int mission_type, int mission_param, int done_times)
        {
			IList<IPuzzleMissionConfig> puzzleMissions = puzzleMissionConfigs.GetPuzzleMissionListByType(mission_type);
			MissionData missionData = user.missionData;

			foreach(IPuzzleMissionConfig puzzleMission in puzzleMissions)
            {
				if(currLevelIndex < puzzleMission.minLevel - 1 || currLevelIndex >= puzzleMission.maxLevel)
                {
					continue;
				}
				
				if(puzzleMission.goalPara2.Count > 0 && !puzzleMission.goalPara2.Contains(mission_param))
                {
					continue;
				}

                if(user.IsGetPuzzlePic(puzzleMission.picId) || !CheckItemsIsOK(puzzleMission.items)
                    || !CheckMiniIsOK(puzzleMission.mini))
                {
                    continue;
                }
				int already_done = missionData.GetMissionData(puzzleMission.id);

				if(puzzleMission.countType == 1)
                {
					already_done = done_times;
				}
				else
                {
					already_done += done_times;
				}

				if(already_done >= puzzleMission.goalPara1)
                {
					missionData.RemoveMissionData(puzzleMission.id);
					user.AddPuzzlePic(puzzleMission.picId);
					AddPuzzleReward(puzzleMission.picId);
					newPicId = puzzleMission.picId;
					trackPuzzleSignal.Dispatch(new TrackPuzzle.TrackPuzzleData
					{
						picId = puzzleMission.picId
					});
				}
				else
                {
					missionData.SetMissionData(puzzleMission.id, already_done);
				}

                needSave = true;
			}
		}


        /// <summary>
        /// True when no items are required or when every required id is in gotIds.
        /// </summary>
        private bool CheckItemsIsOK(List<int> items)
        {
            int count = items.Count;
            if(count == 0)
            {
                return true;
            }
            for(int i = 0; i < count; i++)
            {
                if(!gotIds.Contains(items[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An empty list passes. Otherwise miniChar must appear in the list and that mini must be
        /// got on the map.
        /// </summary>
        private bool CheckMiniIsOK(List<int> mini_ls)
        {
            int count = mini_ls.Count;
            if(count == 0)
            {
                return true;
            }
            for(int i = 0; i < count; i++)
            {
                if(miniChar == mini_ls[i])
                {
                    return user.miniLevelData.isMapMiniGot(miniChar);
                }
            }
            return false;
        }
        
		/// <summary>
		/// page is picId / 10. Once the user owns 4 pics on that page, page award 2000 + page is
		/// added. Example: picId 123 gives page 12, award 2012 and book 1.
		/// </summary>
		private void AddPuzzleReward(int picId)
        {
			int page = picId / 10;
			if(user.TotalPuzzlePicOfPage(page) == 4){
				user.AddPuzzleAward(2000 + page);
				int book = picId / 100;
				if(book > 50){
					return;
				}
				// Book award 1000 + book when the owned count equals picsOfBook. Books 8 to 50
				// fall past the end of picsOfBook and get none.
				if(book < picsOfBook.Length && user.TotalPuzzlePicOfBook(book, 5) == picsOfBook[book])
                {
					user.AddPuzzleAward(1000 + book);
				}
			}
		}
        
        private void ShowNewPic(int newPicId)
        {
            // The save runs after 0.8. Its callback releases the command only when no pic was
            // awarded, and otherwise the 1.0 callback below calls Release.
            if(needSave)
            {
                Retain();
                Loom.QueueOnMainThread(()=>
                {
                    saveUser.Dispatch(true);
                    if(newPicId <= 0)
                    {
                        Release();
                    }
                }, 0.8f);
            }
            
            if(newPicId <= 0)
            {
                return;
            }
            // The new pic id is written to player prefs before the view event is sent.
            user.newPicId = newPicId;
            user.SavePlayerPrefs();
            Retain();
            Loom.QueueOnMainThread(()=>
            {
                managedViewEvent.Dispatch("!ShowNewPuzzle");
                Release();
            }, 1.0f);
        }
	}
}
