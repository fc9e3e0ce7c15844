/*
 * Holds level data in two stores. One is a main list whose positions are meant to match each
 * level's levelNum. The other is a dictionary, keyed by levelNum, for levels numbered at or above
 * LevelType.TREASURE_BASE_LEVEL. Update and UpdateLevelUnit fill these stores from the "content"
 * object of a JSON node, building each Level with the injected settings, gameConfig and colors.
 * The editing methods AddAt, Delete, MoveBy and ChangeLevelID move entries within or between the
 * stores, then call UpdateNormalLevelNum to renumber main levels from the changed index on. AddAt
 * and ChangeLevelID finish by firing a RefreshLevelListEventArg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;
using calmefen;
using System;

namespace Alsanor.Hex4
{
	public class LevelList : ILevelList, IUpdateable
	{
		/// <summary>
		/// Passed into every Level this class builds, so they must be injected before Update or
		/// UpdateLevelUnit runs.
		/// </summary>
		[Inject]
		public ISettings settings{get; set;}

		[Inject]
		public IColors colors{get; set;}

		[Inject]
		public IGameConfig gameConfig{get; set;}

		public LevelList()
		{
		}

		/// <summary>
		/// Read by level: below TREASURE_BASE_LEVEL it is an index into the main list, otherwise a
		/// key into the event dictionary.
		/// </summary>
		public int currentLevelIndex
		{
			get;set;
		}

		public int currentEventID
		{
			get;set;
		}

		public List<string> currentEventMaps
		{
			get;set;
		}

		public int currentTreasureUnlockLevelID
		{
			get;set;
		}

		/// <summary>
		/// Scratch list rebuilt on each read of levels.
		/// </summary>
		private List<ILevel> _allLevels = new List<ILevel> ();
		/// <summary>
		/// Levels whose levelNum is at or above TREASURE_BASE_LEVEL, keyed by that levelNum.
		/// </summary>
		private Dictionary<int, ILevel> _eventLevelDic = new Dictionary<int, ILevel>();
		/// <summary>
		/// Main levels sorted by levelNum; the editing methods renumber them so that entry i has
		/// levelNum i.
		/// </summary>
		private List<ILevel> _levels = new List<ILevel> ();
		public IList<ILevel> levels {
			get {
				// Each read makes a new list, so a snapshot returned earlier does not show later
				// edits.
				_allLevels = new List<ILevel>(_levels);
				foreach(var key in _eventLevelDic.Keys){
					_allLevels.Add (_eventLevelDic [key]);
				}
				_allLevels.Sort ((a,b) => a.levelNum.CompareTo(b.levelNum));
				return _allLevels.AsReadOnly();
			}
		}

		public ILevel level {
			get {
				if (currentLevelIndex < LevelType.TREASURE_BASE_LEVEL) {
					if (currentLevelIndex < 0 || currentLevelIndex > _levels.Count - 1) {
						// The bad index and the count are logged before the lookup.
						Log.Error ("LevelList get level error: out of range currentLevelIndex=" + currentLevelIndex + " count=" + _levels.Count);
					}
					return _levels [currentLevelIndex];
				} else {
					if (!_eventLevelDic.ContainsKey (currentLevelIndex)) {
						Log.Error ("LevelList get level error: not find currentLevelIndex=" + currentLevelIndex + " count=" + _eventLevelDic.Count);
					}
					return _eventLevelDic [currentLevelIndex];
				}
			}
		}

		/// <summary>
		/// Adds to the existing stores without clearing them. Main entries are appended and the
		/// list is then re-sorted, while an event id that is already present is replaced.
		/// </summary>
		public void UpdateLevelUnit (JSONNode data)
		{
			JSONObject content = data.GetDictionary ("content");
			foreach (string key in content.Keys) {
				JSONNode levelData = content [key];
				ILevel level = new Level(settings, gameConfig, colors);
				level.Update (levelData);
				if (level.levelNum < LevelType.TREASURE_BASE_LEVEL) {
					_levels.Add (level);
				} else {
					_eventLevelDic [level.levelNum] = level;
				}
			}
			_levels.Sort ((a, b) => a.levelNum.CompareTo (b.levelNum));
		}

		public void Update (JSONNode data)
		{
			// Rebuilds from scratch. A blank Level with levelNum 0 takes slot 0, so levels
			// numbered 1..n in the data sit at indices 1..n after the sort.
			_levels.Clear ();
			var przLevel = new Level (settings, gameConfig, colors);
			przLevel.levelNum = 0;
			_levels.Add (przLevel);

            // Unlike UpdateLevelUnit, every entry goes into the main list whatever its levelNum,
            // and the event dictionary stays empty.
            _eventLevelDic.Clear();
			JSONObject content = data.GetDictionary ("content");
			foreach (string key in content.Keys) {
				JSONNode levelData = content [key];
				ILevel level = new Level(settings, gameConfig, colors);
				level.Update (levelData);
				_levels.Add(level);
			}
			_levels.Sort ((a, b) => a.levelNum.CompareTo (b.levelNum));
		}

        /// <summary>
        /// Main ids may range over 0.._levels.Count, where Count appends. For example, with 5
        /// levels, adding id 3 inserts at index 3, and UpdateNormalLevelNum turns the old 3 and 4
        /// into 4 and 5.
        /// </summary>
        public void AddAt(ILevel level)
        {
            if(level.levelNum < LevelType.TREASURE_BASE_LEVEL)
            {
                if (level.levelNum > _levels.Count)
                {
                    // A rejected add shows a popup and returns before the refresh event fires.
                    calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg()
                    {
                        content = "新增主线关卡失败，关卡id只能在范围(0~" + _levels.Count +")中",
                    });
                    return;
                }
                _levels.Insert(level.levelNum, level);
                UpdateNormalLevelNum(level.levelNum);
            } else {
                // A duplicate event id is refused rather than overwritten.
                if (_eventLevelDic.ContainsKey (level.levelNum)) {
                    calmefen.UIManager.OpenUI<PopupMessageView_UGUI> (new UIViewArgs.OpenPopupMessageViewArg () {
                        content = "新增活动关卡失败，已经存在的关卡id=" + level.levelNum,
                   });
                   return;
                }
                _eventLevelDic.Add (level.levelNum, level);
            }

            this.InvokeEvent(new UIEventArgs_LevelEditor.RefreshLevelListEventArg(){ changedLevelID = level.levelNum});
        }

		/// <summary>
		/// Copies the level stored under levelNum through its Clone and stores the copy under
		/// levelNumNew through SetLevelData, replacing any level already there; no renumbering or
		/// refresh event follows.
		/// </summary>
		public void Clone(int levelNum, int levelNumNew)
		{
			ILevel levelData = GetLevelData (levelNum);
			ILevel newLevelData = levelData.Clone ();
			SetLevelData (levelNumNew, newLevelData);
		}

        /// <summary>
        /// A main id counts as taken when it indexes an existing slot (0 to Count-1); an event id
        /// counts as taken when the dictionary has that key.
        /// </summary>
        public bool IsDuplicateLevelID(int levelID)
        {
			if (levelID < LevelType.TREASURE_BASE_LEVEL) {
				return levelID >= 0 && levelID < _levels.Count;
			} else {
				return _eventLevelDic.ContainsKey (levelID);
			}
        }

		/// <summary>
		/// There is no range or key check here, so a missing id throws from the list or dictionary
		/// indexer.
		/// </summary>
		public ILevel GetLevelData(int levelID)
		{
			if (levelID < LevelType.TREASURE_BASE_LEVEL) {
				return _levels [levelID];
			} else {
				return _eventLevelDic [levelID];
			}
		}

		/// <summary>
		/// Stamps levelID onto the level, then replaces the entry at that index or key. A main id
		/// at or past Count is appended to the end of the list.
		/// </summary>
		protected void SetLevelData(int levelID, ILevel levelData)
		{
			levelData.levelNum = levelID;
			if (levelID < LevelType.TREASURE_BASE_LEVEL) {
				if (_levels.Count <= levelID) {
					levelData.levelNum = levelID;
					_levels.Add (levelData);
				} else {
					_levels [levelID] = levelData;
				}
			} else {
				if (!_eventLevelDic.ContainsKey (levelID)) {
					_eventLevelDic.Add (levelID, levelData);
				} else {
					_eventLevelDic [levelID] = levelData;
				}
			}
		}

		/// <summary>
		/// Collects the id strings of every level through levels, then draws 32-hex-digit GUIDs
		/// (format "N") until one is not among them.
		/// </summary>
		protected string CreateNewLevelId()
		{
			List<string> ids = new List<string>();
			for (int i = 0, length = levels.Count; i < length; i++) {
				ILevel levelData = levels[i];
				ids.Add (levelData.id);
			}
            string guid = string.Empty;
            do
            {
                guid = System.Guid.NewGuid().ToString("N");
            } while (ids.Contains(guid));
            return guid;
		}

		/// <summary>
		/// Removing a main level shifts the later ones down, and UpdateNormalLevelNum renumbers
		/// them: deleting 2 of 0..4 turns the old 3 and 4 into 2 and 3. Event levels are simply
		/// dropped by key. No refresh event fires.
		/// </summary>
		public void Delete(int levelNum)
		{
			if (levelNum < LevelType.TREASURE_BASE_LEVEL)
            {
                _levels.RemoveAt(levelNum);
                UpdateNormalLevelNum(levelNum);
            } else {
				_eventLevelDic.Remove (levelNum);
			}
        }
        /// <summary>
        /// Sets levelNum to the list index for each entry from startIndex on, leaving entries whose
        /// levelNum is at or above TREASURE_BASE_LEVEL unchanged.
        /// </summary>
        private void UpdateNormalLevelNum(int startIndex)
        {
            ILevel level = null;
            for (int i = startIndex; i < _levels.Count; i++)
            {
                level = _levels[i];
                if(level.levelNum < LevelType.TREASURE_BASE_LEVEL)
                {
                    level.levelNum = i;
                }
            }
        }
		/// <summary>
		/// Moves a main level by steps and returns its new index; an out-of-range target or an
		/// event level logs a warning and returns levelNum. For example, with 5 levels, MoveBy(1,
		/// 2) gives nextIndex 3, which is below maxIndex 4. The level is removed at 1 and inserted
		/// at 3, the old 2 and 3 shift down, renumbering starts at 1, and 3 is returned.
		/// </summary>
		public int MoveBy(int levelNum, int steps)
		{
			if (levelNum < LevelType.TREASURE_BASE_LEVEL) {
				int maxIndex = _levels.Count - 1;
				int nextIndex = levelNum + steps;

				if (nextIndex < 0 || nextIndex >= _levels.Count) {
					Debug.LogWarning ("out of levels count range ! nextIndex=" + nextIndex);
					return levelNum;
				}

				ILevel currLevelData = _levels [levelNum];
				ILevel nextLevelData = _levels [nextIndex];

				int netLevelNum = currLevelData.levelNum;
				currLevelData.levelNum = nextLevelData.levelNum;
				nextLevelData.levelNum = netLevelNum;

				if (steps < 0) {
					if (nextIndex >= 0) {
						_levels.RemoveAt (levelNum);
						_levels.Insert (nextIndex, currLevelData);
					}
				} else if (steps > 0) {
					if (nextIndex < maxIndex) {
						_levels.RemoveAt (levelNum);
						_levels.Insert (nextIndex, currLevelData);
					} else if (nextIndex == maxIndex) {
						_levels.RemoveAt (levelNum);
						_levels.Add (currLevelData);
					}
				}

				// Renumbering from the lower of the two indices covers every slot whose position
				// changed.
				UpdateNormalLevelNum (Mathf.Min (levelNum, nextIndex));

				nextIndex = Mathf.Max (0, nextIndex);
				nextIndex = Mathf.Min (maxIndex, nextIndex);

				return nextIndex;
			} else {
				Debug.LogWarning ("非主线关无法移动" + levelNum);
				return levelNum;
			}
		}
        /// <summary>
        /// change oldLevelID to newLevelID
        /// typeof oldLevelID is int
        /// </summary>
		/// <param name="oldLevelID">Old level I.</param>
		/// <param name="newLevelID">New level I.</param>
        
        public void ChangeLevelID(int oldLevelID, int newLevelID)
		{
			// A negative target is refused. For a main level, a target below Count swaps slots and
			// levelNums with that main level. A target held by an event level is swapped across
			// the two stores. An unused target at or above TREASURE_BASE_LEVEL moves the level
			// into the dictionary. Any other target shows a popup.
			if (newLevelID < 0) {
				Log.Error ("改变关卡id失败，新的关卡id不能为负数=" + newLevelID);
				return;
			}
			if (oldLevelID < LevelType.TREASURE_BASE_LEVEL) {
				
				if (newLevelID < _levels.Count) {

					//swap
					SwapLevelID (_levels [oldLevelID], _levels [newLevelID]);
					ExtensionList.SwapValue (_levels, oldLevelID, newLevelID);

				} else {

					if (_eventLevelDic.ContainsKey (newLevelID)) {
						SwapLevelID (_levels[oldLevelID], _eventLevelDic[newLevelID]);
						ILevel tempLevelData = _levels [oldLevelID];
						_levels [oldLevelID] = _eventLevelDic [newLevelID];
						_eventLevelDic [newLevelID] = tempLevelData;
					} else {
						if (newLevelID < LevelType.TREASURE_BASE_LEVEL) {
							calmefen.UIManager.OpenUI<PopupMessageView_UGUI> (new UIViewArgs.OpenPopupMessageViewArg () {
								content = "改变主线关卡id失败，当目标关卡是主线关卡的时候，范围必须是("+1+" ~ " + _levels.Count+ ")，id=" + newLevelID
							});
							return;
						}
						// For example, with 5 main levels, moving 2 to an unused event id E files
						// it under key E with levelNum E, and the old 3 and 4 become 2 and 3.
						_eventLevelDic.Add (newLevelID, _levels [oldLevelID]);
						_levels [oldLevelID].levelNum = newLevelID;
						_levels.RemoveAt (oldLevelID);
						UpdateNormalLevelNum (oldLevelID);
					}
				}
			} else {
				// For an event level, a target equal to Count appends it as the next main level. A
				// target above Count swaps it with an existing event level, or re-keys it if the
				// target is free and at or above TREASURE_BASE_LEVEL. A target below Count swaps
				// it with that main level, which then sits in the dictionary under the old key.
				if (!_eventLevelDic.ContainsKey (oldLevelID)) {
					Log.Error ("改变活动关卡id失败，找不到原关卡id=" + oldLevelID);
					return;
				}

				if (newLevelID == _levels.Count) {
					_levels.Add (_eventLevelDic [oldLevelID]); 
					_levels [newLevelID].levelNum = newLevelID;
					_eventLevelDic.Remove (oldLevelID);
				} else if (newLevelID > _levels.Count) {
					if (_eventLevelDic.ContainsKey (newLevelID)) {
						//swap
						SwapLevelID (_eventLevelDic[oldLevelID], _eventLevelDic[newLevelID]);
						ILevel tempLevelData = _eventLevelDic [oldLevelID];
						_eventLevelDic [oldLevelID] = _eventLevelDic [newLevelID];
						_eventLevelDic [newLevelID] = tempLevelData;
					} else {
						if (newLevelID < LevelType.TREASURE_BASE_LEVEL) {
							calmefen.UIManager.OpenUI<PopupMessageView_UGUI> (new UIViewArgs.OpenPopupMessageViewArg () {
								content = "改变活动关卡id失败，当目标关卡是主线关卡的时候，范围必须是(0 ~ " + _levels.Count + ")，id=" + newLevelID
							});
							return;
						}
						_eventLevelDic [newLevelID] = _eventLevelDic [oldLevelID];
						_eventLevelDic.Remove (oldLevelID);
						_eventLevelDic [newLevelID].levelNum = newLevelID;
					}
				} else {
					//swap
					SwapLevelID (_eventLevelDic[oldLevelID], _levels[newLevelID]);
					ILevel tempLevelData = _levels [newLevelID];
					_levels [newLevelID] = _eventLevelDic [oldLevelID];
					_eventLevelDic[oldLevelID] = tempLevelData;
				}
			}

            // Fired without changedLevelID, unlike the event in AddAt.
            this.InvokeEvent(new UIEventArgs_LevelEditor.RefreshLevelListEventArg());
		}
		/// <summary>
		/// Exchanges only the levelNum values; the callers move the objects between slots
		/// themselves.
		/// </summary>
		private void SwapLevelID(ILevel level1, ILevel level2)
		{
			int temp = level1.levelNum;
			level1.levelNum = level2.levelNum;
			level2.levelNum = temp;
		}
	}
}
