using System.Collections.Generic;
using calmefen.Base;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Starts the level the pre-level popup confirmed: spends its energy, takes the chosen start
	/// boosters from the player while the level has scored nothing (ReturnAllProp gives them back,
	/// ClearPropData makes the spending final), leaves the map and loads the level once the
	/// puzzle effects are pooled.
	/// </summary>
	public class StartLevelMediator_UGUI : IMediator_UGUI {
		[Inject]
		public IUser user { set; get; }
		[Inject]
		public ISettings settings { set; get; }
		[Inject]
		public ILevelList levelList { set; get; }
		[Inject]
		public ICustomLevelDic customLevelDic { set; get; }
		[Inject]
		public SaveUserSignal saveUser { set; get; }

		private List<int> _currencyProps = new List<int>();
		private List<int> _ownedProps = new List<int>();
		private List<int> _adFreeProps = new List<int>();
		private List<int> _takenProps = new List<int>();

		public void OnRegister() {
			EventManagerExtensionsClass.AddEvent<UIEventArgs.CheckEnergyDeduct>(this, DeductEnergy, false);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SaveTemporaryPropData>(this, SavePropData, false);
			EventManagerExtensionsClass.AddEvent<UIEventArgs.DelayStartLevelArg>(this, DelayStartLevel, false);
			EventManagerExtensionsClass.AddEvent<UIEventArgs.StartLevelArg>(this, StartLevel, false);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ReturnAllProp>(this, ReturnAllProps, false);
			EventManagerExtensionsClass.AddEvent<GameDataEventArgs.ClearPropData>(this, ClearProps, false);
		}

		public void OnRemove() {
			EventManagerExtensionsClass.RemoveAllEvent(this);
		}

		/// <summary>
		/// Replays of cleared levels cost at most settings.replayRequiredEnergy; unlimited energy
		/// time costs nothing. The energy held before is kept for the refund on a quit without
		/// score.
		/// </summary>
		private void DeductEnergy(object sender, BaseEventArg arg) {
			int energy = customLevelDic.GetItemByLevel(levelList.currentLevelIndex).energy;
			if (energy > 0 && levelList.currentLevelIndex < user.maxWillClearLevelID) {
				energy = System.Math.Min(energy, settings.replayRequiredEnergy);
			}
			GameMediator_UGUI.Instance.maxEnergyBeforeStartGame = user.energy;
			GameMediator_UGUI.Instance.EnergyDeduct = false;
			if (user.unlimitEnergyTime <= 0) {
				user.energy = System.Math.Max(0, user.energy - energy);
			}
			this.InvokeEvent(new GameDataEventArgs.RefreshEnergyArg());
			saveUser.Dispatch(true);
		}

		private void SavePropData(object sender, BaseEventArg arg) {
			var data = (GameDataEventArgs.SaveTemporaryPropData)arg;
			_currencyProps = new List<int>(data.useCurrencyPropData ?? new List<int>());
			_ownedProps = new List<int>(data.noUseCurrencyPropData ?? new List<int>());
			_adFreeProps = new List<int>(data.useAdFreePropData ?? new List<int>());
		}

		private void DelayStartLevel(object sender, BaseEventArg arg) {
			var start = (UIEventArgs.DelayStartLevelArg)arg;
			Loom.QueueOnMainThread(() => {
				Start(start.currentLevelIndex, start.itemIDs, start.adItemIDs);
			}, start.delaySecond);
		}

		private void StartLevel(object sender, BaseEventArg arg) {
			var start = (UIEventArgs.StartLevelArg)arg;
			Start(start.currentLevelIndex, start.itemIDs, start.adItemIDs);
		}

		private void Start(int levelIndex, List<int> itemIDs, List<int> adItemIDs) {
			if (levelIndex >= 0) {
				levelList.currentLevelIndex = levelIndex;
			}
			var startItems = new List<int>(itemIDs);
			startItems.AddRange(adItemIDs);
			GameMediator_UGUI.Instance.SetSeletectedStartItemID(startItems);

			// Boosters granted by the ad are free; the owned and the just bought ones are spent.
			_takenProps.Clear();
			_takenProps.AddRange(_ownedProps);
			_takenProps.AddRange(_currencyProps);
			foreach (int propId in _takenProps) {
				user.SubItemNum(propId, 1);
			}
			saveUser.Dispatch(true);

			calmefen.UIManager.CloseUI<MapLevelStartView_UGUI>();
			calmefen.UIManager.CloseUI<MapScreenView_UGUI>();
			calmefen.UIManager.CloseUI<EventMapScreenView_UGUI>();
			calmefen.UIManager.CloseUI<MapScreenTopView_UGUI>();
			calmefen.UIManager.OpenUI<LoadingLevelView_UGUI>();

			GameObjectAndAssetBundleManager.Instance.InitPuzzleEffectPool();
			this.InvokeEvent(new UIEventArgs.LoadLevelArg());
		}

		private void ReturnAllProps(object sender, BaseEventArg arg) {
			foreach (int propId in _takenProps) {
				user.AddItemNum(propId, 1);
			}
			_takenProps.Clear();
		}

		private void ClearProps(object sender, BaseEventArg arg) {
			_takenProps.Clear();
		}
	}
}
