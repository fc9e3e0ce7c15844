using System;
using System.Collections.Generic;
using calmefen.Base;

namespace Alsanor.Hex4
{
	/// <summary>
	/// The level editor's UGUI events. The settings panel (LevelSettingsView_UGUI) is filled from
	/// the current level when it opens, and what it shows is written back to that level on
	/// SaveLevelSettingsSignal; its objective button recomputes the item goals from the grids. A
	/// level played from the editor goes back to the editor when it is left.
	/// </summary>
	public class LevelEditorMediator_UGUI : IMediator_UGUI
	{
		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IGameConfig gameConfig { get; set; }

		[Inject]
		public IColors colors { get; set; }

		[Inject]
		public SaveLevelSettingsSignal saveLevelSettings { get; set; }

		[Inject]
		public UpdateItemObjectiveSettingsSignal updateItemObjectives { get; set; }

		[Inject]
		public GoBackToEditorSignal goBackToEditor { get; set; }

		/// <summary>
		/// The level the panel shows, and the keys of its rows in the order they were added.
		/// </summary>
		private ILevel _level;
		private List<ItemTypeId> _itemObjectives = new List<ItemTypeId>();
		private List<ColorId> _colorObjectives = new List<ColorId>();
		private List<ColorId> _colorOrder = new List<ColorId>();
		private List<string> _spawnRatios = new List<string>();
		private List<string> _spawnMin = new List<string>();
		private List<string> _spawnMax = new List<string>();
		private List<string> _totalSpawnMin = new List<string>();
		private List<string> _totalSpawnMax = new List<string>();

		public void OnRegister()
		{
			this.AddEvent<UIEventArgs_LevelEditor.InitLevelSettingDataEventArg>(OnInitSettings);
			this.AddEvent<UIEventArgs_LevelEditor.CalculateObjectiveValues>(OnCalculateObjectives);
			this.AddEvent<UIEventArgs.GobackToLevelEditorArg>(OnGoBackToEditor);
			saveLevelSettings.AddListener(SaveSettings);
		}

		public void OnRemove()
		{
			this.RemoveAllEvent();
			saveLevelSettings.RemoveListener(SaveSettings);
		}

		private void OnInitSettings(object sender, BaseEventArg arg)
		{
			FillSettings(LevelSettingsView_UGUI.Instance, levelList.level);
		}

		/// <summary>
		/// The panel's values go to the level first, so the recount starts from what it shows.
		/// </summary>
		private void OnCalculateObjectives(object sender, BaseEventArg arg)
		{
			SaveSettings();
			updateItemObjectives.Dispatch();
			LevelSettingsView_UGUI.Instance.Refresh();
			FillSettings(LevelSettingsView_UGUI.Instance, levelList.level);
		}

		/// <summary>
		/// The quit that raises this removes the level after it, so the editor takes over on the
		/// next frame.
		/// </summary>
		private void OnGoBackToEditor(object sender, BaseEventArg arg)
		{
			calmefen.UIManager.CloseUI<GameHudView_UGUI>();
			calmefen.UIManager.CloseUI<GameSkillView_UGUI>();
			Loom.QueueOnMainThread(goBackToEditor.Dispatch);
		}

		/// <summary>
		/// Boss index 0 is "no boss" ("0"); colours of one combined goal each show its amount.
		/// </summary>
		private void FillSettings(LevelSettingsView_UGUI view, ILevel level)
		{
			_level = level;
			view.title = level.name;
			view.levelNum = level.levelNum.ToString();
			view.oldLevelNum = view.levelNum;
			view.moves = level.maxMoves;
			view.movesOver = level.movesOver;
			view.selectedCompanion = Math.Max(0, Array.IndexOf(view.__companionSelectionList, level.companionType.ToString()));
			view.companionCharge = level.companionRequiredCharge;
			List<string> bosses = new List<string> { "0" };
			foreach (BossData boss in gameConfig.bosses)
			{
				bosses.Add(boss.name);
			}
			view.availableBossNames = bosses;
			view.selectedBossName = level.bossName;
			view.availableSpawningSetNames = gameConfig.availableSpawningSets;
			view.selectedSpawningSetName = level.spawningSetName;
			view.acsMin = level.acsMin;
			view.acsMax = level.acsMax;
			view.merging = level.superMergingEnabled;
			view.RoundBomb = level.preventItems.Contains(ItemTypeId.RoundBomb);
			view.LineBomb = level.preventItems.Contains(ItemTypeId.LineBomb);
			view.DoubleRoundBomb = level.preventItems.Contains(ItemTypeId.DoubleRoundBomb);
			view.TriRoundBomb = level.preventItems.Contains(ItemTypeId.TriRoundBomb);
			view.starThresholds = level.starThresholds;
			view.minScore = level.minScoreWinningCondition;

			_itemObjectives = new List<ItemTypeId>(level.typeWinningConditions.Keys);
			for (int i = 0; i < _itemObjectives.Count; i++)
			{
				ItemTypeId type = _itemObjectives[i];
				view.AddItemObjective(i, type.ToString(), level.typeWinningConditions[type], type);
			}
			_colorObjectives = new List<ColorId>(colors.allColors);
			view.combinedColors = false;
			for (int i = 0; i < _colorObjectives.Count; i++)
			{
				int amount = 0;
				foreach (ColorWinningCondition condition in level.colorWinningConditions)
				{
					if (condition.colors.Contains(_colorObjectives[i]))
					{
						amount = condition.amount;
						view.combinedColors |= condition.colors.Count > 1;
					}
				}
				view.AddColorObjective(i, _colorObjectives[i].ToString(), amount, _colorObjectives[i]);
			}
			_colorOrder = new List<ColorId>(level.colorSpawningOrder);
			for (int i = 0; i < _colorOrder.Count; i++)
			{
				int ratio;
				level.colorSpawnPercentages.TryGetValue(_colorOrder[i], out ratio);
				view.AddColorOrder(i, _colorOrder[i].ToString(), ratio, _colorOrder[i]);
			}
			_spawnRatios = FillTable(level.itemSpawnPercentages, view.AddDirtSpawnRatio);
			_spawnMin = FillTable(level.itemSpawnMin, view.AddMinSpawnRatio);
			_spawnMax = FillTable(level.itemSpawnMax, view.AddMaxSpawnRatio);
			_totalSpawnMin = FillTable(level.itemTotalSpawnMin, view.AddTotalMinSpawnRation);
			_totalSpawnMax = FillTable(level.itemTotalSpawnMax, view.AddTotalMaxSpawnRatio);
		}

		private static List<string> FillTable(IDictionary<string, int> table, Action<int, string, int, string> add)
		{
			List<string> keys = new List<string>(table.Keys);
			for (int i = 0; i < keys.Count; i++)
			{
				add(i, keys[i], table[keys[i]], keys[i]);
			}
			return keys;
		}

		/// <summary>
		/// Only an open panel still holds the level's values: a hidden one has emptied its lists.
		/// A goal set to 0 is dropped; combined colours make one goal of the colours that have an
		/// amount. A typed level number renumbers the level, or with clone copies it there; a
		/// number already taken is refused.
		/// </summary>
		private void SaveSettings()
		{
			LevelSettingsView_UGUI view = LevelSettingsView_UGUI.Instance;
			if (view == null || !view.isActiveAndEnabled || _level == null || _level != levelList.level)
			{
				return;
			}
			ILevel level = _level;
			level.name = view.title;
			level.maxMoves = view.moves;
			level.movesOver = view.movesOver;
			level.companionType = (CompanionTypeId)Enum.Parse(typeof(CompanionTypeId), view.__companionSelectionList[view.selectedCompanion]);
			level.companionRequiredCharge = view.companionCharge;
			level.bossName = view.selectedBossName;
			level.spawningSetName = view.selectedSpawningSetName;
			level.acsMin = view.acsMin;
			level.acsMax = view.acsMax;
			level.superMergingEnabled = view.merging;
			SetPrevented(level, ItemTypeId.RoundBomb, view.RoundBomb);
			SetPrevented(level, ItemTypeId.LineBomb, view.LineBomb);
			SetPrevented(level, ItemTypeId.DoubleRoundBomb, view.DoubleRoundBomb);
			SetPrevented(level, ItemTypeId.TriRoundBomb, view.TriRoundBomb);
			level.starThresholds = view.starThresholds;
			level.minScoreWinningCondition = view.minScore;

			for (int i = 0; i < _itemObjectives.Count; i++)
			{
				int count = view.GetItemObjective(i);
				if (count > 0)
				{
					level.typeWinningConditions[_itemObjectives[i]] = count;
				}
				else
				{
					level.typeWinningConditions.Remove(_itemObjectives[i]);
				}
			}
			List<ColorWinningCondition> conditions = new List<ColorWinningCondition>();
			ColorWinningCondition combined = null;
			for (int i = 0; i < _colorObjectives.Count; i++)
			{
				int amount = view.GetColorObjective(i);
				if (amount <= 0)
				{
					continue;
				}
				if (!view.combinedColors)
				{
					conditions.Add(new ColorWinningCondition { colors = new List<ColorId> { _colorObjectives[i] }, amount = amount });
				}
				else if (combined == null)
				{
					combined = new ColorWinningCondition { colors = new List<ColorId> { _colorObjectives[i] }, amount = amount };
					conditions.Add(combined);
				}
				else
				{
					combined.colors.Add(_colorObjectives[i]);
					combined.amount = Math.Max(combined.amount, amount);
				}
			}
			level.colorWinningConditions = conditions;
			for (int i = 0; i < _colorOrder.Count; i++)
			{
				level.colorSpawnPercentages[_colorOrder[i]] = view.GetColorOrder(i);
			}
			SaveTable(level.itemSpawnPercentages, _spawnRatios, view.GetDirtSpawnRatio);
			SaveTable(level.itemSpawnMin, _spawnMin, view.GetSpawnItemMin);
			SaveTable(level.itemSpawnMax, _spawnMax, view.GetSpawnItemMax);
			SaveTable(level.itemTotalSpawnMin, _totalSpawnMin, view.GetSpawnTotalItemMin);
			SaveTable(level.itemTotalSpawnMax, _totalSpawnMax, view.GetSpawnTotalItemMax);

			if (view.levelNum != view.oldLevelNum)
			{
				int levelNum;
				if (!int.TryParse(view.levelNum, out levelNum) || levelList.IsDuplicateLevelID(levelNum))
				{
					calmefen.UIManager.OpenUI<PopupMessageView_UGUI>(new UIViewArgs.OpenPopupMessageViewArg() { content = "改变关卡id失败，已经存在的关卡id=" + view.levelNum });
				}
				else if (view.__shouldClone)
				{
					levelList.Clone(level.levelNum, levelNum);
				}
				else
				{
					levelList.ChangeLevelID(level.levelNum, levelNum);
					levelList.currentLevelIndex = level.levelNum;
				}
				view.levelNum = view.oldLevelNum = level.levelNum.ToString();
			}
		}

		private static void SetPrevented(ILevel level, ItemTypeId type, bool prevented)
		{
			level.preventItems.Remove(type);
			if (prevented)
			{
				level.preventItems.Add(type);
			}
		}

		private static void SaveTable(IDictionary<string, int> table, List<string> keys, Func<int, int> get)
		{
			for (int i = 0; i < keys.Count; i++)
			{
				table[keys[i]] = get(i);
			}
		}
	}
}
