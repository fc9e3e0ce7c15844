/*
 * Runs one level of the match game by connecting injected model services, signals, the board view
 * and UGUI screens. OnRegister subscribes handlers for props, companion skills, boosts, board taps
 * and drags, tutorials, item fly animations, quit and retry, and starts a standby-voice coroutine.
 * OnRemove drops the EventManager subscriptions and some signal listeners. Prop and boost handling
 * share _currentUseProp: the prop-use callback sets it and later tracking reads it. Quit and retry
 * close the game HUD, open a map screen, may stop at a resource-download prompt, and then dispatch
 * removeGame so OnRemoveGame clears the board.
 */
using UnityEngine;
using System;
using System.IO;
using calmefen.Base;
using System.Timers;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using Spine;
using calmefen;
using Entitas;
namespace Alsanor.Hex4
{
    /// <summary>
    /// Turns EventManager events and signals into phase changes, model updates and UI calls. The
    /// injected properties must be filled before OnRegister runs, because OnRegister uses them at
    /// once.
    /// </summary>
    public class GameMediator_UGUI : IMediator_UGUI, ISubmitHandler
    {
        #region Inject
        [Inject]public TrackBoostSignalCrossContex trackBoostSignal { get;set; }
        [Inject]public ResetCompanionTargetsSignal resetCompanionTargets{ get; set ;}
        [Inject]public ICompanion companion{ get; set ;}
        [Inject]public IBoost boost{ get; set ;}
        [Inject]public EnterReceivingInputSignal enterReceivingInput{ get; set ;}
        [Inject]public PrepareHintSignal prepareHint { get; set; }
        [Inject]public BoostInputSignal boostInputSignal { get; set; }
        [Inject]public IBoard board { get; set; }
        [Inject]public ActivateCompanionSignal activateCompanion { get; set; }
        [Inject]public ResetHintHelper resetHint { get; set; }
        [Inject]public MarkCompanionTargetsSignal markCompanionTargets { get; set; }
        [Inject]public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }
        [Inject]public ILevel level { get; set; }
        [Inject]public IUser user { get; set; }    
        [Inject]public ILevelList levelList { get; set; }
        [Inject]public RemoveGameSignal removeGame { get; set; }
        [Inject]public ISkillDic skillDic{ get; set; }
        [Inject]public IItemHelper itemHelper{ get; set; }
        [Inject]public SetSelectionSignal setSelection{ get; set; }
        [Inject]public InitItemSignal initItem{ get; set; }
        [Inject]public ResetItemSignal resetItem { get; set;}
        [Inject]public ISettings settings{ get ; set; }
        [Inject]public IRound round{ get; set; }
        [Inject]public IRoundStats roundStats{ get; set; }
        [Inject]public IGamePhases gamePhases{ get; set; }
        [Inject]public PlayUIAnimationSignal playUIAnimationSignal { get; set; }
        [Inject] public ResumeGameSignal resumeGameSignal { get; set; }
        [Inject] public PauseGameSignal pauseGameSignal { get; set;}
        [Inject] public HandleEndOfMoveHelper handleEndOfMove { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public ICustomLevelDic customLevelDic { get; set; }
        [Inject] public UpdateMovesUIHelper updateMovesUIHelper { get; set; }
        [Inject] public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }
        [Inject] public HandleWinSignal winSignal { get; set; }
        [Inject] public HandleLossSignal lossSignal { get; set; }
        [Inject] public RefreshFromConfigSignal refreshConfig { get; set; }
        #endregion

        #region InnerLevel Methods
        /// <summary>
        /// The prop event being handled. Only OnInnerPropUseCallBack sets it, and TrackEvent and
        /// AddBoostTrack read it, so both depend on a prop use having been received earlier in the
        /// level.
        /// </summary>
        private GamingEventArgs.InnerLevelUsePropArg _currentUseProp = null;
        /// <summary>
        /// Static, so every instance shares it; OnRegister clears it at the start of each level.
        /// </summary>
        public static bool _testForceWinGame = false;
        #region InnerPropSystemCallBack 道具系统逻辑处理
        private void OnInnerPropUseCallBack(object sender, BaseEventArg arg)
        {			
			// Props can be used only while the board waits for player input; in any other phase
			// the request gets an immediate failed completion event.
			if (phases.currentType != PhaseType.ReceivingInput)
			{
				EventManager.InvokeEvent(this, new GamingEventArgs.InnerLevelCompleteUsePropArg() { isSuccess = false });
				return;
			}
			
			_currentUseProp = arg as GamingEventArgs.InnerLevelUsePropArg;
			IItem itemItem = ModelInstance.Instance.itemConfig.GetItemByID(_currentUseProp.propId);
			if (itemItem == null)
			{
				// An unknown id is only logged; no completion event is sent in this case.
				Log.Error("GameMediator_UGUI OnInnerPropUseCallBack error: not find item by id=" + _currentUseProp.propId);
				return;
			}
			// effect_id is turned into its enum member name and parsed into BoostType, so
			// BoostType needs a member with the same name as each item effect.
			BoostType boostType = Alsanor.Utils.EnumUtils.ParseEnum<BoostType>(itemItem.effect_id.ToString());
			Log.Info("use prop type=" + boostType);
			boost.Activate(boostType);
		}

		private void OnInnerPropComfirmUseCallBack(object sender, BaseEventArg arg)
        {
            // The confirm path picks a random hittable cell from the board, applies the active
            // boost there and then reports the use for tracking.
            int index = board.GetRandHitableIndex();
			boost.HandleInput(index);
			AddBoostTrack();
        }

        private void OnInnerPropCancelUseCallBack(object sender, BaseEventArg arg)
        {
            // Cancelling undoes the targeting: companion target marks are cleared, the phase
            // returns to input and a new hint is prepared.
            resetCompanionTargets.Dispatch();
            enterReceivingInput.Dispatch();
            prepareHint.Dispatch();
        }
        #endregion
        #endregion

        #region GamePhases Methods
        //释放技能
        private void OnPrepareReleaseSkillCallBack(object sender, BaseEventArg arg)
        {
            // A skill can start from normal input, during the winning phase or during automatic
            // skill use; in any other phase the caller gets a failed CompleteReleaseSkillArg.
            if (phases.currentType != PhaseType.ReceivingInput && phases.currentType != PhaseType.Winning && phases.currentType != PhaseType.AutoUseSkill)
            {
                EventManager.InvokeEvent(this, new GamingEventArgs.CompleteReleaseSkillArg() { isSuccess = false });
                return;
            }
            // Counted before any further branch, so every accepted release adds one to the round's
            // skill use count.
            roundStats.skillUseTime++;
            companion.state = CompanionState.Activated;
            if (companion.inputType == CompanionInputType.Tap)
            {
                // The outer check already limits the phase to three values, so this switches to
                // ActivatingCompanion only when the phase was ReceivingInput; the winning and
                // auto-use phases stay as they are.
                if (this.phases.currentType != PhaseType.Winning && this.phases.currentType != PhaseType.AutoUseSkill)
                {
                    phases.Enter(PhaseType.ActivatingCompanion);
                }
            }
            // Hints are cleared and the score, objective and move displays are redrawn before
            // FreezeMoveByCompanion is called on the per-round passive skill data.
            resetHint.Execute();
			updateScoreAndObjectivesUIHelper.Execute();
			updateMovesUIHelper.Execute();
            this.passiveSkillDataPerRound_Game.FreezeMoveByCompanion();
        }

        //玩家确认释放技能受击范围
        private void OnComfirmReleaseSkillCallBack(object sender, BaseEventArg arg)
        {
            GamingEventArgs.ComfirmAutoReleaseSkillArg releaseArg = arg as GamingEventArgs.ComfirmAutoReleaseSkillArg;
            // Only a companion that the prepare step set to Activated reacts; a confirm in any
            // other state is ignored and gets no reply.
            if (companion.state == CompanionState.Activated)
            {
                float delay = 0;
                // When the fly-head flag is above zero, the fly-head UI animation plays and the
                // release waits 3 seconds. Otherwise the delay is 0 and the action is only queued
                // onto the main thread.
                if(settings.companionSkillFlyHeadFlag > 0)
                {
                    delay = 3f;
                }
                if (settings.companionSkillFlyHeadFlag > 0)
                {
                    playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_COMPANION_FLY_HEAD);
                }
                Loom.QueueOnMainThread(() =>
                {
                    // An index of -1 asks for an automatic target; any other value is used as the
                    // chosen cell.
                    if (releaseArg.index != -1)
                    {
                        activateCompanion.Dispatch(releaseArg.index);
                    }
                    else
                    {
                        int index = board.GetRandHitableIndex();
                        // The hittable cells are tried in random order for one that holds a
                        // recolorable item (has a color, not climbing, not marked no-change) and
                        // nothing swap-blocking; if none does, the random draw above is used.
                        List<int> enterFields = itemHelper.GetIndices(ItemTypeId.EnterField);
                        foreach (int candidate in board.GetRandHitableIndices())
                        {
                            if (enterFields.Contains(candidate)) continue;
                            bool hasSwapBlocking = false;
                            bool isChangeColor__ = false;
                            var itemsAtIndex = board.GetItemsAt(candidate);
                            foreach (var slot in itemsAtIndex)
                            {
                                // The flags are OR-ed across all entities stacked on the cell. One
                                // swap-blocking entity rejects the cell, and one recolorable
                                // entity is enough to accept it.
                                hasSwapBlocking |= slot.HasComponent(CId.SwapBlocking);
                                isChangeColor__ |= slot.HasComponent(CId.ItemColor) 
                                    && !slot.HasComponent(CId.Climbing) 
                                    && !slot.HasComponent(CId.NoChangeColor);
                            }
                            if (!hasSwapBlocking && isChangeColor__)
                            {
                                index = candidate;
                                break;
                            }
                        }
                        // The skill sound plays only on this automatic path; a cell chosen by the
                        // player is dispatched without it.
                        ModelInstance.Instance.audioService.Play(AudioId.UseSkill, 0.7f);
                        activateCompanion.Dispatch(index);
                    }
                }, delay);
            }
        }

        //玩家取消释放技能受击范围
        private void OnCancelReleaseSkillCallBack(object sender, BaseEventArg arg)
        {
            // Sets the background back to white at full alpha, the same value HideTutorial uses.
            // The companion then returns to Ready and the board to input.
            setBackgroundColor.Dispatch(new Alsanor.Utils.Math.Vector4<float> { r = 1, g = 1, b = 1, a = 1 });
            resetCompanionTargets.Dispatch();
            companion.state = CompanionState.Ready;
            phases.Enter(PhaseType.ReceivingInput);
            prepareHint.Dispatch();
        }
        #endregion
        #region Boost Methods
        /// <summary>
        /// Boost input outside the board is dropped. Otherwise the effect view opens with the
        /// boost, the cell and the completion signal. The boost acts only later, when that view
        /// sends BoostEffectEndtArg to OnBoostEffectEnd.
        /// </summary>
        private void OnBoostInput(IBoost boost, int index, strange.extensions.signal.impl.Signal signal)
        {
            if (!board.IsOnBoard(index))
            {
                return;
            }
			UIManager.OpenUI<BoostEffectView_UGUI>(new UIViewArgs.BoostEffectStartArg() { boost = boost, index = index, signal = signal });
            // Adds this prop to the level's usage counts.
            TrackEvent();
        }

        private void TrackEvent()
        {
            // propInfo is indexed by prop id minus one, so prop id 1 counts in slot 0 and prop id
            // 3 in slot 2. This reads _currentUseProp, so a prop use must arrive before the boost
            // input does.
            ModelInstance.Instance.uiState.levelInfo.propInfo[_currentUseProp.propId - 1] += 1;
        }
        private void OnBoostEffectEnd(object sender, BaseEventArg arg)
        {
            UIViewArgs.BoostEffectEndtArg data = arg as UIViewArgs.BoostEffectEndtArg;
			// Order of steps: the effect view closes, the boost acts on the stored cell, the
			// signal passed in with the input is dispatched, and the use is tracked last.
			UIManager.CloseUI<BoostEffectView_UGUI>();
            data.boost.HandleInput(data.index);
            data.signal.Dispatch();
			AddBoostTrack();
		}

        private bool CanPlaceSpecial(int index)
        {
            // For a skill whose selection value is above zero, the cell must hold at least one
            // entity with Hitpoints, and an empty cell returns false. Skills without selection
            // accept any cell that is not blocking or glue.
            int skillId = companion.skillID;
            ISkill skillType = skillDic.getSkillByID(skillId);
            if (skillType.selection > 0)
            {
                IList<Entity> items = board.GetItemsAt(index); ;
                bool hasHitPoint = false;
                foreach (Entity e in items)
                {
                    hasHitPoint |= e.HasComponent(CId.Hitpoints);
                }
                return hasHitPoint;
            }
            if (itemHelper.IsBlockingOrGlue(index))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when some entity at the cell has the given component; FindByComponent stops at the
        /// first match.
        /// </summary>
        private bool HasComponent(int compId, int index)
        {
            IList<Entity> items = board.GetItemsAt(index); ;
            Entity item = FindByComponent(items, compId);
            return !(item == null);
        }

        private void ResetSelection()
        {
            // Deselects the origin cell of the current move and sets its target to -2.
            setSelection.Dispatch(move.origin, false);
            move.target = -2;
        }

        private Entity FindByComponent(IList<Entity> entities, int compTypeId)
        {
            int len = entities.Count;
            for (int i = 0; i < len; i++)
            {
                Entity e = entities[i];
                if (e.HasComponent(compTypeId))
                {
                    return e;
                }
            }
            return null;
        }
        private void AddBoostTrack()
        {
            // With no current prop nothing is tracked. Otherwise the item is looked up by prop id,
            // and the event sends the action use, the BoostType name, the item price and diamonds
            // as the currency.
            if (_currentUseProp != null)
            {
				IItem itemItem = ModelInstance.Instance.itemConfig.GetItemByID(_currentUseProp.propId);
				BoostType boostType = Alsanor.Utils.EnumUtils.ParseEnum<BoostType>(itemItem.effect_id.ToString());
				BoostData bdata = user.boosts[boostType];
                int receiveProp = bdata.amount;
				IItem item = ModelInstance.Instance.itemConfig.GetItemByID(_currentUseProp.propId);
				TrackBoosts.TrackBoostData data = new TrackBoosts.TrackBoostData { action_made = "use", boost_name = boostType.ToString(), price = item.price, currency_type = "diamonds" };
                trackBoostSignal.Dispatch(data);
            }

             

        }
        #endregion

        #region GameDisplay
		/// <summary>
		/// Exposes _energyDeduct so other code can set and read it.
		/// </summary>
		public bool EnergyDeduct
		{
			get
			{
				return _energyDeduct;
			}
			set
			{
				_energyDeduct = value;
			}
		}
        /// <summary>
        /// Set on a win, a quit or a retry; the standby-voice coroutine stops at its next check.
        /// </summary>
        private bool _isVictoryOrQuit = false;
		/// <summary>
		/// Seconds left before the standby voice plays. It counts down once per second and any
		/// input resets it.
		/// </summary>
		private int _standbyAudioTime = 0;
		private bool _energyDeduct = false;
		public bool isGameWining = false;
		/// <summary>
		/// Upper limit for the energy refunded when a level is quit with no score; it is read
		/// through Instance.
		/// </summary>
		public int maxEnergyBeforeStartGame;
        static GameMediator_UGUI _instnace = null;
        public BoardView boardView;
        /// <summary>
        /// Created on first access. Code that goes through Instance reads the fields of that one
        /// object, not those of any other GameMediator_UGUI.
        /// </summary>
        public static GameMediator_UGUI Instance
        {
            get
            {
                if (_instnace == null)
                {
                    _instnace = new GameMediator_UGUI();
                }
                return _instnace;
            }
        }
        public void OnRegister()
        {
			// Flags are reset first, so values left from the previous level neither stop the
			// standby voice nor change quit tracking.
			_isVictoryOrQuit = false;
            _testForceWinGame = false;
			isGameWining = false;
            EventManager.AddEvent<GameDataEventArgs.BuyGameStepArg>(this, OnBuyGameStepCallBack,false);
			EventManager.AddEvent<UIEventArgs.GMWinLevelArg>(this, OnGMWinLevel, false);
			EventManager.AddEvent<GamingEventArgs.InnerLevelUsePropArg>(this, OnInnerPropUseCallBack, false);
			EventManager.AddEvent<GamingEventArgs.InnterLevelComfirmAutoUsePropArg>(this, OnInnerPropComfirmUseCallBack, false);
			EventManager.AddEvent<GamingEventArgs.InnerLevelCancelUsePropArg>(this, OnInnerPropCancelUseCallBack, false);
			boostInputSignal.AddListener(OnBoostInput);
			EventManager.AddEvent<GamingEventArgs.ReleaseSkillArg>(this, OnPrepareReleaseSkillCallBack, false);
			EventManager.AddEvent<GamingEventArgs.ComfirmAutoReleaseSkillArg>(this, OnComfirmReleaseSkillCallBack, false);
			EventManager.AddEvent<GamingEventArgs.CancelReleaseSkillArg>(this, OnCancelReleaseSkillCallBack, false);
			EventManager.AddEvent<GamingEventArgs.GamePauseArg>(this, OnPauseGameCallBack, false);
			EventManager.AddEvent<GamingEventArgs.GamePauseResumeGoOnArg>(this, OnResumeGameCallBack, false);
            EventManager.AddEvent<GameDataEventArgs.LevelFirstScore>(this,IsScore,false);
            // Section registrations run after the core handlers. OnRegisterBoard needs boardView
            // to be assigned already, because it binds boardView.AddTouchCollider to a signal.
            OnRegisterLevelTutorial();
            OnRegisterBoard();
			OnRegisterEventCache();
			OnRegisterItemAnimationEvent();
			EventManager.AddEvent<GamingEventArgs.QuitLevelArg>(this, OnQuitLevelEvent, false);
			EventManager.AddEvent<GamingEventArgs.RestartGameArg>(this, RetryCurLevelEvent, false);                            
			EventManager.AddEvent<UIViewArgs.BoostEffectEndtArg>(this, OnBoostEffectEnd, false);            
			EventManager.AddEvent<GamingEventArgs.GameWinArg>(this, StopStandbyAudio, false);

			// The standby timer starts full. Tap and drag signals are sent on as OnAnyInputArg,
			// whose handler resets the timer, so the voice plays only after a full interval with
			// no input.
			_standbyAudioTime = settings.standbyAudioInterval;

			handleTapInput.AddListener(OnAnyInput);
			handleDragInput.AddListener(OnAnyInput);
			EventManager.AddEvent<GamingEventArgs.OnAnyInputArg>(this, RestStandbyAudioTime, false);
			ActionS.GetActionDelegate().StartCoroutine(PlayStandbyAudio());
		}

		/// <summary>
		/// The two overloads turn board taps (a cell index) and drags (a PairData) into the generic
		/// any-input event.
		/// </summary>
		private void OnAnyInput(PairData obj)
		{
			EventManager.InvokeEvent(this, new GamingEventArgs.OnAnyInputArg());
		}
		private void OnAnyInput(int obj)
		{
			EventManager.InvokeEvent(this, new GamingEventArgs.OnAnyInputArg());
		}

		public void OnRemove()
        {
            // Clears every EventManager subscription made with this object, including the section
            // handlers. Signal listeners are removed separately, below and in the section teardown
            // methods.
            EventManager.RemoveAllEvent(this);
			OnRemovedLevelTutorial();
			OnRemovedBoard();
			OnRemovedEventCache();
			OnRemoveItemAnimationEvent();
			if (boostInputSignal != null)
			{
				boostInputSignal.RemoveListener(OnBoostInput);
			}
			ActionS.GetActionDelegate().StopCoroutine(PlayStandbyAudio());
			ModelInstance.Instance.uiState.victoryView.Reset();
		}
        bool isScore;
        /// <summary>
        /// Runs on a level's first score. It marks the level as scored for quit tracking, raises
        /// the challenge-level achievement by one and then saves achievements.
        /// </summary>
        private void IsScore(object sender, BaseEventArg arg)
        {
            isScore = true;
            EventManager.InvokeEvent(this,new GameDataEventArgs.AchievementDataRefresh(Achievement.Achievement_Type.Achievement_Type_Challenge_Level, 1, false));
            EventManager.InvokeEvent(this, new GameDataEventArgs.AchievementSaveArg());
        }
        private void RestStandbyAudioTime(object sender, BaseEventArg arg)
		{
			_standbyAudioTime = settings.standbyAudioInterval;
        }
		/// <summary>
		/// The stop condition is checked before each one-second wait, so the loop ends within a
		/// second of a win, quit or retry, and at once in the editor. Example: with an interval of
		/// 10 and no input, the voice plays after about 10 seconds, and the count restarts from the
		/// interval in the global settings.
		/// </summary>
		private IEnumerator PlayStandbyAudio()
		{
			while (true)
			{
				if (_isVictoryOrQuit || EditorLoader.isActive)
				{
					yield break;
				}
				yield return new WaitForSeconds(1f);
				// The count stops at zero instead of going negative, so an interval of zero plays
				// the voice every second.
				if (_standbyAudioTime > 0)
				{
					_standbyAudioTime--;
				}
				if (_standbyAudioTime <= 0)
				{
					ModelInstance.Instance.audioService.PlayVoice(VoiceId.standby, 0.7f);
					_standbyAudioTime = ModelInstance.Instance.settings.standbyAudioInterval;
				}
			}
		}

		/// <summary>
		/// Bound to GameWinArg, so a win silences the standby voice for the rest of the level.
		/// </summary>
		private void StopStandbyAudio(object sender, BaseEventArg arg)
		{
			_isVictoryOrQuit = true;
		}
       private void OnGMWinLevel(object sender, BaseEventArg arg)
       {

       }     
        
		#region LevelMapChange
		private void OnQuitLevelEvent(object sender, BaseEventArg arg)
        {	
			// The steps run in a fixed order: the energy refund is checked while the score can
			// still be read, level stats are sent and cleared, props are returned, the next screen
			// opens, and only then is the game removed.
			CheckRecoverEnergyWhenNoScore();
			TrackEventQuit();
            GamingEventArgs.QuitLevelArg data = arg as GamingEventArgs.QuitLevelArg;
            EventManager.InvokeEvent(this, new GameDataEventArgs.ReturnAllProp());
            GamingEventArgs.QuitLevelArg isNoEnergy = arg as GamingEventArgs.QuitLevelArg;
			// A level played from the editor goes back to the editor instead of the map.
			if (EditorLoader.isActive)
			{
				EventManager.InvokeEvent(this, new UIEventArgs.GobackToLevelEditorArg());
			}
			else
			{
				AdvanceToNextLevel(isNoEnergy);
			}
            // The flags are cleared before removeGame, so the standby coroutine stops and the next
            // level starts unscored.
            isScore = false;
            _isVictoryOrQuit = true;
			removeGame.Dispatch();
        }

		private void CheckRecoverEnergyWhenNoScore()
		{
			// Quitting with a score of zero or less refunds the level's energy, capped at the
			// amount held before the level began. Example: energy 3, level energy 2 and a cap of 5
			// give 5; with a cap of 4 the result is 4.
			if (score.amount <= 0)
			{
				ICustomLevel levelNetInfo = this.customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
				user.energy += levelNetInfo.energy;

				int maxEnergyMax = Instance.maxEnergyBeforeStartGame;
				user.energy = Math.Min(maxEnergyMax, user.energy);
				EventManager.InvokeEvent(this, new GameDataEventArgs.RefreshEnergyArg());
			}
		}

		private void TrackEventQuit()
		{
			// Builds the level_info log in this fixed order: level index as text, one count per
			// prop slot, revive count, level state, stars, over moves, used moves, progress,
			// score, current avatar and victory degree.
			IUIState uiState = ModelInstance.Instance.uiState;
			List<object> argsMessage = new List<object>();
			argsMessage.Add(ModelInstance.Instance.levelListService.currentLevelIndex.ToString());
			for (int i = 0; i < uiState.levelInfo.propInfo.Count; i++)
			{
				argsMessage.Add(uiState.levelInfo.propInfo[i]);
			}
			argsMessage.Add(uiState.levelInfo.reviveTimes);
			// A level that had no scoring event is logged with state 2.
			if (!isScore)
			{
				uiState.levelInfo.levelState = 2;
			}
			argsMessage.Add(uiState.levelInfo.levelState);
			argsMessage.Add(uiState.levelInfo.starsCount);
			argsMessage.Add(uiState.levelInfo.overMoves);
			argsMessage.Add(uiState.levelInfo.usedMoves);
			argsMessage.Add(uiState.levelInfo.progress);
			argsMessage.Add(uiState.levelInfo.score);
			argsMessage.Add(ModelInstance.Instance.user.GetCurrentAvatar());
			argsMessage.Add(uiState.levelInfo.victoryDegree);
			ModelInstance.Instance.pitayaService.SendLogInfo("level_info", argsMessage);
			// Stats are cleared after sending, so the next level counts from zero.
			ModelInstance.Instance.uiState.levelInfo.ClearAllData();
		}

        private void RetryCurLevelEvent(object sender, BaseEventArg arg)
        {
            // Unlike a quit, a retry opens the map first and dispatches removeGame before it
            // resets the flags. There is no energy refund and no stats log here.
            AdvanceToRetryCurLevel(arg as GamingEventArgs.RestartGameArg);
			removeGame.Dispatch();
            isScore = false;
            _isVictoryOrQuit = true;
        }
		private void OnBuyGameStepCallBack(object sender, BaseEventArg arg)
		{
			GameDataEventArgs.BuyGameStepArg buyGameArg = arg as GameDataEventArgs.BuyGameStepArg;			
			// The first step purchase in a level is free, because the cost on the event arg is set
			// to zero before charging. Later purchases raise the purchase counter and are charged
			// the cost the event carries.
			if (ModelInstance.Instance.user.isFirstBuyStepInLevel)
			{
				buyGameArg.buyStepDiamondCost = 0;
				ModelInstance.Instance.user.isFirstBuyStepInLevel = false;
                
			}
			else
			{
				ModelInstance.Instance.user.currentBuyStepTimes++;
			}
            // The round restarts with the bought steps as its full budget: maxMoves becomes the
            // bought count and used moves go back to 0. Example: buying 5 steps leaves exactly 5
            // moves, however many were used before.
            round.maxMoves = buyGameArg.buyStepCount;
            round.moves = 0;
            // The negative amount takes the cost from the user's currency, and the user is then
            // saved.
            ModelInstance.Instance.user.HandleCurrency(-buyGameArg.buyStepDiamondCost, false,"resurgence","resurgence",buyGameArg.buyStepCount);
			ModelInstance.Instance.saveUser.Dispatch(false);
			GamingEventArgs.UpdateMovesEventArg gMoves = new GamingEventArgs.UpdateMovesEventArg();
			// Left moves equal maxMoves here because moves was just reset to 0.
			gMoves.leftMoves = round.maxMoves;
			EventManager.InvokeEvent(this, gMoves);
			// Play resumes: the phase returns to input and a hint is prepared, then tracking runs
			// and the continue view closes.
			gamePhases.Enter(PhaseType.ReceivingInput);	
			prepareHint.Dispatch();
			//Appsflyer
			AppsFlyerTrackEvent();
			TrackEventRevive();
			UIManager.CloseUI<ContinueView_UGUI>();
		}

		private void AppsFlyerTrackEvent()
		{
			Dictionary<string, string> eventDic = new Dictionary<string, string>();
			// Sends the buy-moves event to AppsFlyer with no extra values.
			AppsFlyer.trackRichEvent("af_buy_moves", eventDic);
		}
      

		private void TrackEventRevive()
		{
			ModelInstance.Instance.uiState.levelInfo.reviveTimes++;
		}
		private void OnPauseGameCallBack(object sender, BaseEventArg arg)
        {
            pauseGameSignal.Dispatch();
        }
		private void OnResumeGameCallBack(object sender, BaseEventArg arg)
		{
			resumeGameSignal.Dispatch();			
			// After resuming, the skill-ready marker shows only if the skill view reports that its
			// energy storage is complete.
			var gameSkillView = UIManager.GetUIComponent<GameSkillView_UGUI>(false);
            gameSkillView.skillReady.gameObject.SetActive(gameSkillView._isEnergStorageComplete);
		}

		#region LevelMapChange
		private void AdvanceToNextLevel(GamingEventArgs.QuitLevelArg arg)
		{
			// Event levels go back to their event map with the current event id and maps; other
			// levels go back to the main map with the current level id.
			if (LevelType.IsEventLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
			{
				UIViewArgs.OpenEventMapArg openEventMapArg = new UIViewArgs.OpenEventMapArg();
				openEventMapArg.eventMapId = ModelInstance.Instance.levelListService.currentEventID;
				openEventMapArg.eventMaps = ModelInstance.Instance.levelListService.currentEventMaps;
				UIManager.OpenUI<EventMapScreenView_UGUI>(openEventMapArg);
			}
			else
			{
				UIViewArgs.OpenMapScreenViewArg openMapScreenArg = new UIViewArgs.OpenMapScreenViewArg();
				openMapScreenArg.levelID = ModelInstance.Instance.levelListService.currentLevelIndex;
				UIManager.OpenUI<MapScreenView_UGUI>(openMapScreenArg);
			}
			// Computed before currentLevelIndex changes. With auto-start the index moves forward
			// to this value, so both then hold the next level.
			int willOpenLevelID = levelList.currentLevelIndex + 1;
			if (arg.isAutoStartNextLevel)
			{
				levelList.currentLevelIndex = willOpenLevelID;
			}

			UIManager.CloseUI<GameHudView_UGUI>();
			UIManager.CloseUI<GameSkillView_UGUI>();
			UIManager.OpenUI<MapScreenTopView_UGUI>();
			List<LevelData> allMainLevel = user.GetAllMainLevelData();
			// Once the user has data for three or more main levels and the resource flag in
			// PlayerPrefs is still 0, the map flow stops at a download prompt. Confirming starts
			// the hot-update check; closing the prompt quits the app.
			if (allMainLevel.Count >= 3)
			{
				int currentVersion = PlayerPrefs.GetInt("IsResourceRead", 0);
				if (0 == currentVersion)
				{
					UIViewArgs.OpenPopupMessageViewArg msgViewArg = new UIViewArgs.OpenPopupMessageViewArg();
					msgViewArg.viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common;
					msgViewArg.content = "download_resource";
					msgViewArg.onClickConfirmOKCallBack = () =>
					{
						GameObject loadObj = GameObject.FindGameObjectWithTag("LoadingHandler");
						if (null != loadObj)
						{
							LoadingHandler loadHandler = loadObj.GetComponent<LoadingHandler>();
							if (null != loadHandler)
							{
								loadHandler.ShowLoading();

			

							UIManager.HideUI<MapScreenView_UGUI>();
		 					UIManager.HideUI<MapScreenTopView_UGUI>();
							UIManager.OpenUI<LoadingView_UGUI>();

				


								HotUpdateImportWWW www = HotUpdateImportInstance.GetWWW();

								// The completion callback is registered before the check starts.
								EventManager.AddEvent<GameDataEventArgs.InitialSyncDataArg>(this, CallBackDownloadCompleted, true);
								// The local resource path is HotUpdate/ followed by the app
								// version with its dots replaced by underscores.
								string localResourcePath = "HotUpdate/" + BuildEnvironmentConfig.current.appVersion.Replace('.', '_');
								www.CheckUpdate(calmefen.Base.FileHelper.ContactPath(ServiceConsts.GetResourceURL(), localResourcePath));
							}
						}
					};
					msgViewArg.onCloseViewCallBack = () =>
					{
						Application.Quit();
					};
					UIManager.OpenUI<PopupMessageView_UGUI>(msgViewArg);
					return;
				}
			}
			// Main levels play the friend-progress move toward the next level. With auto-start
			// they ask for that level to open when the move finishes; without it they pass -1.
			// Other level types open the start view, after a delay, only when auto-start is set.
			if (LevelType.IsMainLevel(willOpenLevelID))
			{
				// local level friend progress action
				UIEventArgs.PlayMapLevelFriendProgressMoveActionArg ea = new UIEventArgs.PlayMapLevelFriendProgressMoveActionArg();
				ea.targetLevelID = willOpenLevelID;
				ea.willOpenLevelIDWhenActionCompeted = arg.isAutoStartNextLevel ? willOpenLevelID : -1;
				EventManager.InvokeEvent(this, ea);
			}
			else
			{
				if (arg.isAutoStartNextLevel)
				{
					DelayOpenPreStartView(willOpenLevelID);
				}
			}
		}
        #endregion

		#region InitialSyncData Event
		private void CallBackDownloadCompleted(object sender, BaseEventArg arg)
		{
			HotUpdateImportWWW www = HotUpdateImportInstance.GetWWW();
			// On completion the flag is stored as 1, so the download prompt does not appear again,
			// and configs are reloaded. Errors are only logged.
			if (www.IsCompleted())
			{
				PlayerPrefs.SetInt("IsResourceRead", 1);
				OnInitialSyncDataCompleted();
			}
			if (www.HasError())
			{
				calmefen.Log.Error("check update version error: msg=" + www.GetLastError());
			}
		}
		private void OnInitialSyncDataCompleted()
		{
			// Config is reloaded from bundles. WaitFor runs the second callback once configService
			// reports completion; that callback unloads the hot-update cache, refreshes the config
			// listeners and replaces the loading screen with the map.
			GC.Collect();
			ModelInstance.Instance.configService.LoadBundleConfig();
			calmefen.WaitFor.Run(() => { return ModelInstance.Instance.configService.isCompleted(); },
			() =>
			{
				HotUpdateDataCache.Unload();
				ModelInstance.Instance.refreshFromConfigSignal.Dispatch();
				// Exceptions raised while the UI is restored are caught and dropped, so the
				// callback always finishes.
				try
				{
					GameObject loadObj = GameObject.FindGameObjectWithTag("LoadingHandler");
					if (null != loadObj)
					{
						LoadingHandler loadHandler = loadObj.GetComponent<LoadingHandler>();
						if (null != loadHandler)
						{
							loadHandler.HideLoading();
						}
					}
					UIManager.CloseUI<LoadingView_UGUI>();
					UIManager.OpenUI<MapScreenView_UGUI>();
					UIManager.OpenUI<MapScreenTopView_UGUI>();

				}
				catch (Exception e) { }

			}, null);
		}

		#endregion

		private void AdvanceToRetryCurLevel(GamingEventArgs.RestartGameArg arg)
		{
			// A retry closes the game views before it opens the map, the reverse of the quit path.
			UIManager.CloseUI<GameHudView_UGUI>();
			UIManager.CloseUI<GameSkillView_UGUI>();

			if (LevelType.IsEventLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
			{
				UIViewArgs.OpenEventMapArg openEventMapArg = new UIViewArgs.OpenEventMapArg();
				openEventMapArg.eventMapId = ModelInstance.Instance.levelListService.currentEventID;
				openEventMapArg.eventMaps = ModelInstance.Instance.levelListService.currentEventMaps;
				UIManager.OpenUI<EventMapScreenView_UGUI>(openEventMapArg);
			}
			else
			{
				UIViewArgs.OpenMapScreenViewArg openMapScreenArg = new UIViewArgs.OpenMapScreenViewArg();
				openMapScreenArg.levelID = ModelInstance.Instance.levelListService.currentLevelIndex;
				UIManager.OpenUI<MapScreenView_UGUI>(openMapScreenArg);
			}
			UIManager.OpenUI<MapScreenTopView_UGUI>();

			// The next level id is capped at settings.maxLevel. Example: with a maxLevel of 100
			// and current level 100, the target stays 100.
			int willOpenLevelID = ModelInstance.Instance.levelListService.currentLevelIndex + 1;
            
			willOpenLevelID = Math.Min(willOpenLevelID, settings.maxLevel);
			List<LevelData> allMainLevel = user.GetAllMainLevelData();
			if (allMainLevel.Count >= 3)
			{
				int currentVersion = PlayerPrefs.GetInt("IsResourceRead", 0);
				if (0 == currentVersion)
				{
					UIViewArgs.OpenPopupMessageViewArg msgViewArg = new UIViewArgs.OpenPopupMessageViewArg();
					msgViewArg.viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Common;
					msgViewArg.content = "download_resource";
					msgViewArg.onClickConfirmOKCallBack = () =>
					{
						GameObject loadObj = GameObject.FindGameObjectWithTag("LoadingHandler");
						if (null != loadObj)
						{
							LoadingHandler loadHandler = loadObj.GetComponent<LoadingHandler>();
							if (null != loadHandler)
							{
								loadHandler.ShowLoading();

			

							UIManager.HideUI<MapScreenView_UGUI>();
		UIManager.HideUI<MapScreenTopView_UGUI>();
		UIManager.OpenUI<LoadingView_UGUI>();

				


								HotUpdateImportWWW www = HotUpdateImportInstance.GetWWW();

								EventManager.AddEvent<GameDataEventArgs.InitialSyncDataArg>(this, CallBackDownloadCompleted, true);
								string localResourcePath = "HotUpdate/" + BuildEnvironmentConfig.current.appVersion.Replace('.', '_');
								www.CheckUpdate(calmefen.Base.FileHelper.ContactPath(ServiceConsts.GetResourceURL(), localResourcePath));
							}
						}
					};
					msgViewArg.onCloseViewCallBack = () =>
					{
						Application.Quit();
					};
					UIManager.OpenUI<PopupMessageView_UGUI>(msgViewArg);
					return;
				}
			}
			// For main levels the friend-progress move targets the next level but reopens the
			// current one when it finishes. Other levels reopen the current level's start view
			// after the delay.
			if (LevelType.IsMainLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
			{
				// local level friend progress action
				UIEventArgs.PlayMapLevelFriendProgressMoveActionArg ea = new UIEventArgs.PlayMapLevelFriendProgressMoveActionArg();
				ea.targetLevelID = willOpenLevelID;
				ea.willOpenLevelIDWhenActionCompeted = ModelInstance.Instance.levelListService.currentLevelIndex;
				EventManager.InvokeEvent(this, ea);
			}
			else
			{
				DelayOpenPreStartView(ModelInstance.Instance.levelListService.currentLevelIndex);
			}
		}

		private void DelayOpenPreStartView(int willOpenLevelID)
		{
			// Ids of 0 or below open nothing; any other id opens the level start view after 0.5
			// seconds.
			if (willOpenLevelID > 0)
			{
				InvokeS.Run(() =>
				{
					UIViewArgs.OpenMapLevelSelectArgs arg = new UIViewArgs.OpenMapLevelSelectArgs();
					arg.level = willOpenLevelID;
					UIManager.OpenUI<MapLevelStartView_UGUI>(arg);
				}, 0.5f);
			}
		}

		public void OnSubmit(BaseEventData eventData)
		{
			// A UI submit counts as input for the standby timer.
			EventManager.InvokeEvent(this, new GamingEventArgs.OnAnyInputArg());
		}
        #endregion
        #endregion


		#region Board Methods
		[Inject]
        public AddViewComponentSignal addViewComponent{ get; set; }
        [Inject]
        public AddTouchColliderSignal addTouchCollider{ get; set; }
        [Inject]
        public GameStartedSignal gameStarted{ get; set; }
        [Inject]
        public HandleDragInputSignal handleDragInput{ get; set; }
        [Inject]
        public HandleTapInputSignal handleTapInput{ get; set; }
        [Inject]
        public ICurrentMove move{ get; set; }
        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData{ get; set; }
        [Inject]
        public LockBoardTapAndDrag lockBoardTapandDrag{ get ; set; }
        [Inject]
        public RemoveGameSignal removeGameSignal { get; set; }
		[Inject]
		public EscSignal escSignal { get; set; }
        private bool _isInnerPropTutorial = false;
        /// <summary>
        /// _isInnerPropTutorial is cleared on every registration. The board signals get boardView's
        /// handlers and this object's handlers, and board input events go to the drag and tap
        /// handlers.
        /// </summary>
        private void OnRegisterBoard()
        {            
			_isInnerPropTutorial = false;
            this.addTouchCollider.AddListener(boardView.AddTouchCollider);
            this.addViewComponent.AddListener(this.AddViewComponent);            
			this.gameStarted.AddListener(this.GameStarted);
			EventManager.AddEvent<GamingEventArgs.BoardDragEventArg>(this, OnDragged, false);
			EventManager.AddEvent<GamingEventArgs.BoardDragEndEventArg>(this, OnDragEnded, false);
			EventManager.AddEvent<GamingEventArgs.BoardDragStartEventArg>(this, OnDragStarted, false);
			EventManager.AddEvent<GamingEventArgs.BoardTapEventArg>(this, OnTapped, false);
			EventManager.AddEvent<TutorialEventArgs.InnerPropTutorialArg>(this, OnInnerPropTutorial, false);
            this.lockBoardTapandDrag.AddListener(OnLockBoard);
            this.removeGameSignal.AddListener(OnRemoveGame);
        }

        private void OnRemovedBoard()
        {
			
        }

		private void OnApplicationQuit()
		{
			// escSignal is dispatched unless NGUITools reports that loading is in progress.
			if (!NGUITools.IsLoading)
			{
				escSignal.Dispatch();
			}
		}

        private void OnRemoveGame()
        {
            // Input is turned off and the board cleared, and then the scene object tagged Game is
            // destroyed.
            if (null != boardView)
            {
                boardView.acceptingInput = false;
                boardView.ClearBoard();
            }
            GameObject gameObj = GameObject.FindGameObjectWithTag("Game");
            if (null != gameObj)
            {
                GameObject.Destroy(gameObj);
            }
        }
        private void OnLockBoard(float lockTime)
        {
            // Input stays off for lockTime seconds; a queued main-thread action then turns it back
            // on.
            boardView.acceptingInput = false;
            Loom.QueueOnMainThread(() => { boardView.acceptingInput = true; }, lockTime);
        }

        private void OnInnerPropTutorial(object sender, BaseEventArg arg)
        {
            // Once this is set, GameStarted leaves board input off when its delay ends.
            _isInnerPropTutorial = true;
        }

        private void GameStarted()
        {
            boardView.acceptingInput = false;
            // Input is locked while the start items play. With no items the lock is 3 s, with one
            // item 5 s, and with n of two or more 2.8 + 0.65n s. Example: 2 items give 4.1 s and 3
            // items 4.75 s. Outside the editor the UI block uses the same time.
            int itemlenegth = Instance.selectedStartItemID == null ? 0 : Instance.selectedStartItemID.Count;
            float time = itemlenegth > 0 ? 2.8f + 0.65f * itemlenegth : 3;
            time = itemlenegth == 1 ? 5 : time;
            if (!EditorLoader.isActive)
            {
                calmefen.Base.BlockInput.Instance.LockUI(time);
            }
            Loom.QueueOnMainThread(() =>
           {
               // When the delay ends, input is turned on unless a prop tutorial is running, and a
               // delayed tutorial check is raised if a handler is registered for it.
               if (null != boardView && !_isInnerPropTutorial)
               {
                   boardView.acceptingInput = true;
               }
               time = 0;
               if (Instance.showLevelTargetAndItemTrack.Count < 4)
               {
                   List<int> leveltarget = Instance.showLevelTargetAndItemTrack;
                   string strleveltarget = string.Empty;
                   for (int l = 0; l < leveltarget.Count; l++)
                   {
                       strleveltarget += leveltarget[l] + " ";
                   }
               }
               if(calmefen.Base.EventManager.HasEventID<GamingEventArgs.DelayCheckTutorialArg>())
               {
                   EventManager.InvokeEvent(this, new GamingEventArgs.DelayCheckTutorialArg());
               }
           }, time);
		}
        private void OnDragStarted(object sender, BaseEventArg arg)
        {
			GamingEventArgs.BoardDragStartEventArg data = (GamingEventArgs.BoardDragStartEventArg)arg;
            int startIndex = data.startIndex;
            // In the input phase a drag start marks the move as a drag and is also sent as a tap
            // on the start cell, so that cell goes through the same tap handling.
            if (phases.currentType == PhaseType.ReceivingInput)
            {
                move.dragStarted = true;
                GamingEventArgs.BoardTapEventArg tapArg = new GamingEventArgs.BoardTapEventArg();
                tapArg.index = startIndex;
                OnTapped(this, tapArg);
            }
        }

        private void OnDragged(object sender, BaseEventArg arg)
        {
            if (phases.currentType == PhaseType.ReceivingInput)
            {
				GamingEventArgs.BoardDragEventArg data = (GamingEventArgs.BoardDragEventArg)arg;
                int endIndex = data.endIndex;
                int startIndex = data.startIndex;
                // False marks a drag still in progress; OnDragEnded sends the same pair with true.
                PairData pairData = new PairData(startIndex, endIndex, false);
                SendDragMessageToHandleDragInput(pairData);
            }
        }
        private void OnDragEnded(object sender, BaseEventArg arg)
        {
            if (phases.currentType == PhaseType.ReceivingInput)
            {
				GamingEventArgs.BoardDragEndEventArg data = (GamingEventArgs.BoardDragEndEventArg)arg;
                int endIndex = data.endIndex;
                int startIndex = data.startIndex;
                PairData pairData = new PairData(startIndex, endIndex, true);
                SendDragMessageToHandleDragInput(pairData);
            }
        }

		private void OnTapped(object sender, BaseEventArg arg)
		{
			GamingEventArgs.BoardTapEventArg data = arg as GamingEventArgs.BoardTapEventArg;
			int index = data.index;

			// Unlike the drag handlers, this passes the cell on without checking the phase.
			handleTapInput.Dispatch(index);
		}

        private void AddViewComponent(ViewComponent comp, string id)
        {
            // The board view creates the view object from the component's prefab id and the given
            // id, and the result is stored back on the component.
            comp.view = boardView.CreateViewComponent(comp.prefabId, id);
        }

        private void SendDragMessageToHandleDragInput(PairData data)
        {
            handleDragInput.Dispatch(data);
        }
        #endregion


		#region BoardEvent Cache
		/// <summary>
		/// Arg objects reused while the level runs. OnRegisterEventCache creates them and
		/// OnRemovedEventCache sets them to null, so they are null after OnRemove.
		/// </summary>
		public GamingEventArgs.EnergyStorageArg energyStorageArgCach;
		public GamingEventArgs.UpdateObjectiveAndScoreEventArg updateObjectiveAndScoreEventCache;
		
		private void OnRegisterEventCache()
		{
			energyStorageArgCach = new GamingEventArgs.EnergyStorageArg();
			updateObjectiveAndScoreEventCache = new GamingEventArgs.UpdateObjectiveAndScoreEventArg();
		}
		private void OnRemovedEventCache()
		{
			energyStorageArgCach = null;
			updateObjectiveAndScoreEventCache = null;
		}
		#endregion


		#region Item Animation
		[Inject]
		public IColors colors { get; set; }
		[Inject]
		public IObjectives objectives { get; set; }
		[Inject]
		public ILevel levelConfig { get; set; }

		/// <summary>
		/// Counts, per item type and per colour, of items already sent flying to the objective
		/// banner. They are cleared on registration, so each level starts at zero.
		/// </summary>
		private Dictionary<ItemTypeId, int> _flyTypeAnimationTimes = new Dictionary<ItemTypeId, int>();
		private Dictionary<ColorId, int> _flyColorAnimationTimes = new Dictionary<ColorId, int>();
		public List<int> showLevelTargetAndItemTrack = new List<int>();
		private void OnRegisterItemAnimationEvent()
		{
            EventManager.AddEvent<GamingEventArgs.DissolveGameItemArg>(this, OnDissolveGameItemCallBack, false);
			EventManager.AddEvent<GamingEventArgs.PlayFlyBirdSpawnBombAnimation>(this, OnPlayFlyBiradSpawnBombAnimationCallBack, false);
			EventManager.AddEvent<GamingEventArgs.PlayChargeSkillAnimation>(this, PlayChargeSkillAnimation, false);
			_flyTypeAnimationTimes.Clear();
			_flyColorAnimationTimes.Clear();
            // Cameras for the UI and Default layers, used to map board world positions to UI
            // positions. They are null after removal, and the fly movement is skipped when either
            // is null.
            UICam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            MainCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Default"));
		}

		private void OnRemoveItemAnimationEvent()
		{
			UICam = null;
			MainCam = null;
            // Pooled skill charge effects are destroyed together with the level.
            PrefabExtensions.DestroyAllGameObjectsWithPool("Kikirara/ItemEffect/skill_charge");
		}

		public void OnPlayFlyBiradSpawnBombAnimationCallBack(object sender, BaseEventArg arg)
		{                  
			// Runs only while moves are left. The companion is disabled while the bird animation
			// plays for the time derived from the remaining moves.
			int restSpawnNum = round.maxMoves - round.moves;
			if (restSpawnNum <= 0)
			{
				return;
			}
			GameHudView_UGUI gameHudView = UIManager.GetUIComponent<GameHudView_UGUI>(false);
			if (null != gameHudView)
			{
                _spawnBombBirdFlyTime = GetFlyBirdSpawnBombSeconds();
                gameHudView.PlayFlyBirdAnimation(_spawnBombBirdFlyTime);	
				companion.state = CompanionState.Disable;
			}
			else
			{
				Log.Error("OnPlayFlyBiradSpawnBombAnimationCallBack error: missing 'GameHudView_UGUI'");
			}
		}
       
		private void OnDissolveGameItemCallBack(object sender, BaseEventArg arg)
		{
			GamingEventArgs.DissolveGameItemArg data = arg as GamingEventArgs.DissolveGameItemArg;
			// Items at progress 1 do not fly; other items fly after their own delay.
			if (data.progress == 1)
			{
				return;
			}
			PlayItemFlyToTopBannerAnimationDelay(data);
		}
        private void PlayChargeSkillAnimation(object sender, BaseEventArg arg)
        {
            GameObject skillGO = UIManager.GetUIComponent<GameSkillView_UGUI>(false).skillObj;
            // No charge flight starts while the skill icon is hidden.
            if (!skillGO.activeInHierarchy)
                return;

            // The target point and the UI camera are found once and then reused by later charges:
            // the target from the skill object's position, the camera as the first one tagged
            // UICamera.
            if (chargeTargetPos == Vector3.zero || uiCamera == null)
            {
                Vector3 worldPos = skillGO.transform.position;

       
                Camera[] allCameras = Camera.allCameras;
                for (int i = 0; i < allCameras.Length; i++)
                {
                    if (allCameras[i].tag == "UICamera")
                    {
                        uiCamera = allCameras[i];
                        break;
                    }
                }
                chargeTargetPos = worldPos;
            }

            GamingEventArgs.PlayChargeSkillAnimation chargeArg = arg as GamingEventArgs.PlayChargeSkillAnimation;
            Entity entity = chargeArg.item;
            // Items without a view are skipped, because the start point is taken from the view.
            if (entity.GetComponent<ViewComponent>(CId.ViewComponent).view == null)
                return;


            GameObject flyItem = GameObjectAndAssetBundleManager.Instance.Spawn("skill_charge", "skill_charge").gameObject;

            Vector3 worldPos2 = entity.GetComponent<ViewComponent>(CId.ViewComponent).view.GetWorldPosition();
            // The board position goes from world to screen through Camera.main and then from
            // screen to world through the UI camera, so the effect starts over the item in UI
            // space.
            Vector3 pos = UnityEngine.Camera.main.WorldToScreenPoint(worldPos2);
            worldPos2 = uiCamera.ScreenToWorldPoint(pos);
            flyItem.transform.position = worldPos2;

            var tween = ChooseRandomWayLineToChargeSkill(flyItem, flyItem.transform.position, chargeTargetPos);
            // On arrival the effect goes back to the pool 0.2 s later. The shared end arg carries
            // this charge's amount; the same arg object is reused for every charge.
            tween.OnComplete(() =>
            {
                Loom.QueueOnMainThread(() =>
                {
                    GameObjectAndAssetBundleManager.Instance.Despawn(flyItem.transform);
                }, 0.2f);

                this.chargeSkillAnimationEndArg.amount = chargeArg.amount;
                EventManager.InvokeEvent(this, chargeSkillAnimationEndArg);
            });

        }

        /// <summary>
        /// Chooses a two-point CatmullRom path by the quadrant of the start. The first point is one
        /// unit toward the centre in x and lower by 1 in the upper half or by 0.5 in the lower
        /// half; the second is the target. Upper starts take 1.4 s, lower starts 1 s. Example: a
        /// start of (2, 3) passes through (1, 2).
        /// </summary>
        private Tweener ChooseRandomWayLineToChargeSkill(GameObject flyItem, Vector3 selfPos, Vector3 targetPos)
        {
            Vector3[] paths = new Vector3[2];
            float tweenTime = 0;

            if (selfPos.x > 0 && selfPos.y > 0)
            {
                paths = new Vector3[2] { new Vector3(selfPos.x - 1, selfPos.y - 1, 0), targetPos };
                tweenTime = 1.4f;
            }
            else if (selfPos.x < 0 && selfPos.y > 0)
            {
                paths = new Vector3[2] { new Vector3(selfPos.x + 1, selfPos.y - 1, 0), targetPos };
                tweenTime = 1.4f;
            }
            else if (selfPos.x < 0 && selfPos.y < 0)
            {
                paths = new Vector3[2] { new Vector3(selfPos.x + 1, selfPos.y - .5f, 0), targetPos };
                tweenTime = 1f;
            }
            else if (selfPos.x > 0 && selfPos.y < 0)
            {
                paths = new Vector3[2] { new Vector3(selfPos.x - 1, selfPos.y - .5f, 0), targetPos };
                tweenTime = 1f;
            }

            return flyItem.transform.DOPath(paths, tweenTime, PathType.CatmullRom).SetEase(Ease.InQuad);
        }

        private void PlayItemFlyToTopBannerAnimationDelay(GamingEventArgs.DissolveGameItemArg arg)
        {
			// The delay comes from the dissolve event, so each item waits its own time before
			// flying.
			Loom.QueueOnMainThread(() => { PlayItemFlyToTopBannerAnimation(arg); }, arg.delayTime);
		}
		private void PlayItemFlyToTopBannerAnimation(GamingEventArgs.DissolveGameItemArg arg)
		{

            GlobalUtility.BeginProfilerSample("CollectTypesFlying");
			// Registering the item first decides whether it counts toward a colour or type
			// objective that still needs flights.
			CollectTypesFlying(arg.itemType, arg.creationIndex);
			CollectColorsFlying(arg.colorId, arg.creationIndex);
            GlobalUtility.EndProfilerSample("CollectTypesFlying");

            byte flyType = 0;//0:无类型,1:颜色 , 2:是类型
            
			// A colour objective takes priority when the item counts for both kinds.
			if (objectives.ColorsFlying.ContainsKey(arg.creationIndex))
			{
				flyType = 1;
			}
			else if(objectives.TypesFlying.ContainsKey(arg.creationIndex))
			{
				flyType = 2;
			}
            if (flyType > 0)
            {
                GameObject flyItem = GameObjectAndAssetBundleManager.Instance.Spawn("flyitem", "FlyItem").gameObject;
                GameObject spineParticle = GameObjectAndAssetBundleManager.Instance.Spawn("puzzle_target_erase", "puzzle_target_erase").gameObject;

                SkeletonGraphic spineAnimatioin = spineParticle.GetComponent<SkeletonGraphic>();
                if (spineAnimatioin != null && spineAnimatioin.Skeleton != null)
                {
                    // The animation loops on track 0 and is advanced by zero time, so its first
                    // frame shows at once with no mixing.
                    TrackEntry trackEntry = spineAnimatioin.AnimationState.SetAnimation(0, "puzzle_target_erase", true);
                    trackEntry.mixDuration = 0;
                    spineAnimatioin.Update(0);
                }

                spineParticle.transform.SetParent(flyItem.transform);
                spineParticle.transform.localPosition = Vector3.zero;
                spineParticle.transform.localScale = Vector3.one;


                flyItem.layer = LayerMask.NameToLayer("UI");
                // The fly item is placed under the UI root as its last child, so it draws above
                // the other UI.
                flyItem.transform.SetParent(calmefen.UIManager.GetUIRootComponent().transform);
                flyItem.transform.SetAsLastSibling();
                Image flyImage = flyItem.GetComponent<Image>();
                string spriteName = string.Empty;

                if (flyType == 1)
                {
                    // Colour objectives use the colour's sprite id as the icon and type objectives
                    // use the item type name; the icon is loaded from the ObjectiveIcon folder and
                    // sized 150 by 150.
                    spriteName = colors.GetSpriteId(arg.colorId);
                }
                else
                {
                    spriteName = arg.itemType.ToString();
                }
                GlobalUtility.BeginProfilerSample("GameMediator_GUI_IttemAimation 3.1");
    			flyImage.sprite = calmefen.ResourcesEx.LoadResourcesOrLocal<Sprite>("Kikirara/ObjectiveIcon/" + spriteName);
				flyImage.rectTransform.sizeDelta = new Vector2(150,150);
                GlobalUtility.EndProfilerSample("GameMediator_GUI_IttemAimation 3.1");

                GlobalUtility.BeginProfilerSample("UICam 1");
                GlobalUtility.EndProfilerSample("UICam 1");
                if (UICam != null && MainCam != null)
                {
                    GlobalUtility.BeginProfilerSample("UICam 2");
            		Vector3 viewGOScreenPos = MainCam.WorldToScreenPoint(arg.viewPosition);
            		flyItem.transform.position = UICam.ScreenToWorldPoint(viewGOScreenPos);
            		flyItem.transform.localScale = Vector3.one;


                    // The target is the HUD condition slot raised by 0.2. If the slot index is out
                    // of range, only the offset remains.
                    Vector3 targetPosition = new Vector3(0,0.2f);

                    var gameHudView = UIManager.GetUIComponent<GameHudView_UGUI>(false);
                    var conditionTxList = gameHudView.GetConditionTxList();
                    if (flyType == 1)
                    {
                        // HUD slots list type conditions first and colour conditions after them,
                        // so a colour slot is offset by the number of type conditions. Example: 2
                        // type conditions and colour condition 1 give slot 3.
                        int viewIndex = objectives.ColorsFlying[arg.creationIndex].ConditionIndex + levelConfig.typeWinningConditions.Count;
                        if (conditionTxList.Count > viewIndex)
                        {
                             targetPosition += conditionTxList[viewIndex].transform.position;
                        }
                    }
                    else
                    {
                        int viewIndex = objectives.TypesFlying[arg.creationIndex].ConditionIndex;
                        if (conditionTxList.Count > viewIndex)
                        {
                            targetPosition += conditionTxList[viewIndex].transform.position;
                        }
                    }
                    GlobalUtility.EndProfilerSample("UICam 2");
                    GlobalUtility.BeginProfilerSample("UICam 3");
            		// The duration is the distance divided by 8. The control point lies one unit
            		// left of the midpoint in x and at 1.2 times the midpoint's y.
            		CurveMoveTo curveMoveToAction = CurveMoveTo.Create(flyItem.transform.position
            			, targetPosition
            			,Vector3.Distance(flyItem.transform.position, targetPosition) / 8
            			,new Vector3(((targetPosition.x + flyItem.transform.position.x) * 0.5f)-1, (targetPosition.y + flyItem.transform.position.y) * 0.6f));


                    ulong itemCreateIndex = arg.creationIndex;
            		Objectives objectivesEntity = objectives as Objectives;
                    GlobalUtility.EndProfilerSample("UICam 3");
                    GlobalUtility.BeginProfilerSample("UICam 4");
            		//logic move the flyItem to target follow the data.
            		Accelerate acclerateAction = Accelerate.Create(curveMoveToAction
            			, new Accelerate.ControlPoint(0, 0.5f)
            			, new Accelerate.ControlPoint(0.5f, 1)
            			, new Accelerate.ControlPoint(1, 1.5f)
            			, Accelerate.AccelerateMode.ParabolaMode
            			);
                    GlobalUtility.EndProfilerSample("UICam 4");
                    GlobalUtility.BeginProfilerSample("UICam 5");
    				// The curve runs inside Accelerate with control points (0, 0.5), (0.5, 1) and
    				// (1, 1.5) in parabola mode.
    				acclerateAction.RunAction(flyItem);
    				Vector3 startPosition = flyItem.transform.position;
    				float prevAngle = 0;
    				ScaleTo scaleToAction = null;
                        GlobalUtility.EndProfilerSample("UICam 5");
    				// Each frame the item turns toward its heading: the unsigned angle between up
    				// and the offset from the start is eased 10% per frame, so the rotation lags
    				// behind changes of direction. From 60% progress a single ScaleTo shrinks the
    				// item to 0.2 over the remaining time.
    				acclerateAction.onFrameFunc += (percent) =>
    					{
    						var move = flyItem.transform.position - startPosition;
    						Vector2 nowMoveVec = new Vector2(move.x, move.y);
    						float nowAngle = Vector2.Angle(new Vector2(0, 1), nowMoveVec);
    						float finalAngle = Mathf.Lerp(prevAngle, nowAngle, 0.1f);
    						flyItem.transform.localEulerAngles = new Vector3(0, 0, -finalAngle);
    						prevAngle = finalAngle;
    						if (percent >= 0.6f)
    						{
    							if (scaleToAction == null)
    							{
    								scaleToAction = ScaleTo.Create(new Vector3(0.2f, 0.2f, 0.2f), acclerateAction.Duration - acclerateAction.Elapsed);
    								scaleToAction.RunAction(acclerateAction.Target);
    							}
    						}
    					};
                    GlobalUtility.BeginProfilerSample("UICam 6");
    				// On arrival the flying entry is removed, the move and score/objective
    				// displays are redrawn, and both objects go back to the pool, the fly item
    				// 0.05 s later.
    				acclerateAction.onCompleteFunc += (action) =>
    					{
    						objectivesEntity.RemoveConditionFlying(itemCreateIndex);
    						if (updateMovesUIHelper != null)
    						{
    							updateMovesUIHelper.Execute();
    							updateScoreAndObjectivesUIHelper.Execute();
    						}

                            GameObjectAndAssetBundleManager.Instance.Despawn(spineParticle.transform);
                            GameObjectAndAssetBundleManager.Instance.Despawn(flyItem.transform, 0.05f);
    					};
                    GlobalUtility.EndProfilerSample("UICam 6");
                }
            }
		}
		private void CollectColorsFlying(ColorId colorId, UInt64 creationIndex)
		{
			// Items without a colour never count toward colour objectives.
			if (colorId == ColorId.None)
			{
				return;
			}

			if (levelConfig.colorWinningConditions.Count > 0)
			{
				//Loop through each color winning condition to see if we have multiple targets for any condition.
				for (int i = 0; i < levelConfig.colorWinningConditions.Count; i++)
				{
					IList<ColorId> inspectedCondition = levelConfig.colorWinningConditions[i].colors;
					//Loop through all colors for the condition
					for (int j = 0; j < inspectedCondition.Count; j++)
					{
						if (inspectedCondition[j] == colorId)
						{
							// The counter is per colour, not per condition. When a colour appears
							// in several conditions, each condition compares the same running
							// count with its own amount. Example: with an amount of 3, the fourth
							// item of that colour no longer flies for that condition.
							if (!_flyColorAnimationTimes.ContainsKey(colorId))
							{
								_flyColorAnimationTimes.Add(colorId, 0);
							}
							int nowFlyAmount = _flyColorAnimationTimes[colorId];
							//对比已经飞的数量和需要飞的数量比较
							if (nowFlyAmount < levelConfig.colorWinningConditions[i].amount)
							{								
								objectives.AddColorFlying(creationIndex, i, colorId);
								_flyColorAnimationTimes[colorId]++;
							}
						}
					}
				}
			}
		}
		private void CollectTypesFlying(ItemTypeId itemTypeId, UInt64 creationIndex)
		{
			// index is the condition's position in typeWinningConditions enumeration order, which
			// is also the HUD slot used later.
			if (ItemHelper.itemTypeCanFly(itemTypeId) && levelConfig.typeWinningConditions.Count > 0)
			{
				int index = 0;
				foreach (KeyValuePair<ItemTypeId, int> entry in this.levelConfig.typeWinningConditions)
				{
					if (entry.Key != itemTypeId)
					{
						++index;
						continue;
					}
					
					if (!_flyTypeAnimationTimes.ContainsKey(itemTypeId))
					{
						_flyTypeAnimationTimes.Add(itemTypeId, 0);
					}
					int nowFlyAmount = _flyTypeAnimationTimes[itemTypeId];
					// Each type flies at most as many times per level as its condition's amount.
					if (nowFlyAmount < entry.Value)
					{
						objectives.AddTypeFlying(creationIndex, index, itemTypeId);
						_flyTypeAnimationTimes[itemTypeId]++;
					}
					++index;
				}
			}
		}

        public float GetPerSpawnBombFlyTime()
        {
            return ModelInstance.Instance.settings.lastHurrahSpawnAnimationDuration;
        }
        /// <summary>
        /// The interval per spawn comes from settings, clamped between 1.5 and 5.5 seconds divided
        /// by the moves left. Example: 5 moves left give a range of 0.3 to 1.1 s, so a setting of
        /// 0.5 stays 0.5 and a setting of 0.2 becomes 0.3.
        /// </summary>
        public float GetPerSpawnBombIntervalTime()
        {
            int colNum = round.maxMoves - round.moves;
            float maxTime = (1.5f / colNum);
            float minTime = (5.5f / colNum);
            return Mathf.Clamp(ModelInstance.Instance.settings.lastHurrahSpawnAnimationInterval,maxTime,minTime);
        }
        private float _spawnBombBirdFlyTime = 0;

        /// <summary>
        /// The total is the moves left times the clamped interval, so with moves remaining it lies
        /// between 1.5 and 5.5 s. Example: 5 moves at 0.5 s give 2.5 s.
        /// </summary>
        private float GetFlyBirdSpawnBombSeconds()
		{            
			float totalTime = 0;
			int restSpawnNum = round.maxMoves - round.moves;
            float intervalTime = restSpawnNum * GetPerSpawnBombIntervalTime();
			totalTime = intervalTime;            
			return totalTime;
		}
        /// <summary>
        /// chargeTargetPos and uiCamera cache the target of the charge flight. The end arg is a
        /// single object reused for every charge.
        /// </summary>
        Vector3 chargeTargetPos;
        Camera uiCamera = null;
        GamingEventArgs.ChargeSkillAnimationEnd chargeSkillAnimationEndArg = new GamingEventArgs.ChargeSkillAnimationEnd();
        Camera UICam;
        Camera MainCam;
		#endregion


		#region Tutorial
		[Inject]
		public ShowTutorialStepSignal showTutorialStep { get; set; }
		[Inject]
		public HideTutorialSignal hideTutorial { get; set; }
		[Inject]
		public IGamePhases phases { get; set; }
		[Inject]
		public SetBackgroundColorSignal setBackgroundColor { get; set; }
		public TutorialView tutorialView;
		[Inject]
		public AdvanceTutorialSignal advanceTutorial { get; set; }
        private void OnRegisterLevelTutorial()
		{
			// OnRemovedLevelTutorial removes only the signal listeners; the EventManager handlers
			// go with RemoveAllEvent in OnRemove. QuitLevelArg also reaches OnQuitLevelEvent, so a
			// quit both clears the tutorial steps and leaves the level.
			showTutorialStep.AddListener(ShowTutorialStep);
			hideTutorial.AddListener(HideTutorial);
			EventManager.AddEvent<GamingEventArgs.QuitLevelArg>(this, OnQuitLevelTutorialCallBack, false);
			EventManager.AddEvent<TutorialEventArgs.ForceGotoNextGameTutorialStepArg>(this, OnForceGotoNextTutorialStepCallBack, false);
			EventManager.AddEvent<TutorialEventArgs.CheckGameUITutorialArg>(this, OnCheckGameUITutorialCallBack, false);
			EventManager.AddEvent<GamingEventArgs.BoardSwapSuccessArg>(this, OnBoardSwapSuccessCallBack, false);
		}

		private void OnRemovedLevelTutorial()
		{
			showTutorialStep.RemoveListener(ShowTutorialStep);
			hideTutorial.RemoveListener(HideTutorial);
		}        
		private void OnForceGotoNextTutorialStepCallBack(object sender, BaseEventArg arg)
		{
			advanceTutorial.Dispatch();
		}
		private void OnQuitLevelTutorialCallBack(object sender, BaseEventArg arg)
		{
			// Tutorial steps are cleared and the view hidden only if the view already exists.
			TutorialGameView_UGUI tutorialGame = UIManager.GetUIComponent<TutorialGameView_UGUI>(false);
			if (null != tutorialGame)
			{
				UIManager.GetUIComponent<TutorialGameView_UGUI>().ClearTutorialSteps();
				UIManager.HideUI<TutorialGameView_UGUI>();
			}
		}
		private void OnCheckGameUITutorialCallBack(object sender, BaseEventArg arg)
		{
			TutorialEventArgs.CheckGameUITutorialArg data = arg as TutorialEventArgs.CheckGameUITutorialArg;
			GameTutorialConfig.GameTutorialInfo.TutorialStepInfo curTutorial = null;
			// A non-negative id shows that step. A negative id asks for the first incomplete step
			// of the game HUD tutorial. When no step is found, nothing opens.
			if (data.tutorialID >= 0)
			{
				curTutorial = GameTutorialConfig.GetTutorialStepByID(data.tutorialID);
			}
			else
			{
				curTutorial = GetCurrentTutorialStep();
			}
         
			if (curTutorial != null)
			{
				CheckGameUITouraial(curTutorial);
			}

		}
		private void OnBoardSwapSuccessCallBack(object sender, BaseEventArg arg)
		{
			// A successful swap hides the helping hand.
			tutorialView.HideHelpingHand();
		}
		private void CheckGameUITouraial(GameTutorialConfig.GameTutorialInfo.TutorialStepInfo step)
		{
			UIManager.OpenUI<TutorialGameView_UGUI>();
			UIManager.GetUIComponent<TutorialGameView_UGUI>().ShowTutorial(step);
		}
		private GameTutorialConfig.GameTutorialInfo.TutorialStepInfo GetCurrentTutorialStep()
		{
			GameTutorialConfig.GameTutorialInfo.TutorialStepInfo curGuide = null;
			IUser user = ModelInstance.Instance.user;

			GameTutorialConfig.GameTutorialInfo tutorial = GameTutorialConfig.GetTutorialByViewName("GameHudView_UGUI");
			if (tutorial == null)
			{
				return curGuide;
			}
			// Steps are scanned in order, and the first incomplete one ends the search. If that
			// step has no words, the error is logged and null is returned, even when later steps
			// have text.
			for (int j = 0; j < tutorial.steps.Count; j++)
			{
				GameTutorialConfig.GameTutorialInfo.TutorialStepInfo stepInfo = tutorial.steps[j];
				if (!user.IsTutorialComplete(stepInfo.tutorialID))
				{
					if (string.IsNullOrEmpty(stepInfo.words))
					{
						Log.Error("GetCurrentTutorialStep error: missing 'words' tutorial id=" + stepInfo.tutorialID);
						break;
					}
					curGuide = stepInfo;
					break;
				}
			}
			return curGuide;
		}
		private void ShowTutorialStep(TutorialViewData data)
		{
			// The background is dimmed to half grey while a step shows, and the helping hand
			// appears only when the step has helping-hand entries.
			setBackgroundColor.Dispatch(new Alsanor.Utils.Math.Vector4<float> { r = 0.5f, g = 0.5f, b = 0.5f, a = 1 });
			if (data.helpingHand.Count > 0)
			{				
				tutorialView.AnimateHelpingHand(data.helpingHand);
			}
			else
			{
				tutorialView.HideHelpingHand();
			}
		}
		private void HideTutorial()
		{
			// The background goes back to white and the hand is hidden.
			setBackgroundColor.Dispatch(new Alsanor.Utils.Math.Vector4<float> { r = 1, g = 1, b = 1, a = 1 });
			tutorialView.HideHelpingHand();
		}
		#endregion
        #region 初始道具逻辑
        /// <summary>
        /// 添加分数
        /// </summary>
        /// <param name="oldSocre"></param>
        /// <returns></returns>
        public int GetStartItemEffect_AddScore(int oldSocre)
        {
            List<IItem> claimedItem = null;
            // Each claimed add-score item adds param_1 percent of the old score, truncated per
            // item. Example: an old score of 1234 with two items of 10 gives 123 + 123 = 246. With
            // no such item the result is 0.
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.AddScore, out claimedItem);
            int addScore = 0;
            if (claimedItem != null)
            {
                for (int i = 0; i < claimedItem.Count; i++)
                { 
                    var item = claimedItem[i];
                    var currentAddScore = item.param_1/100f * oldSocre;
                    addScore += (int)currentAddScore;
                }
            }
            return addScore;
        }
        /// <summary>
        /// 初始道具增加步数
        /// </summary>
        public void GetStartItemEffect_AddStep()
        {
            List<IItem> claimedItem = null;
            // param_1 of every add-step item is added onto maxMoves; the HUD update is sent only
            // when something was added.
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.AddStep, out claimedItem);
            int addStep = 0;
            if (claimedItem != null)
            {
                for (int i = 0; i < claimedItem.Count; i++)
                {
                    var item = claimedItem[i];
                    addStep += item.param_1;
                }
            }
            if (addStep > 0)
            {
                round.maxMoves += addStep;
                EventManager.InvokeEvent(this, new GamingEventArgs.UpdateMovesEventArg() { leftMoves = round.maxMoves });
            }
        }

        public void GetStartItemEffect_ChargeSkillPercent()
        {
            List<IItem> claimedItem = null;
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.ChargeSkill, out claimedItem);
            // The percentages are added and capped at 100, and the companion then charges to that
            // share of its required charge. Example: 30 and 50 give 80, so a required charge of
            // 200 targets 160.
            int chargePercent = 0;
            if (claimedItem != null)
            {
                for (int i = 0; i < claimedItem.Count; i++)
                {
                    var item = claimedItem[i];
                    chargePercent += item.param_1;
                }
            }
            if (chargePercent > 0)
            {
                chargePercent = chargePercent > 100 ? 100 : chargePercent;
                float targetValue = companion.requiredCharge*chargePercent/100f;
                companion.state = CompanionState.Charging;
                companion.Charge(targetValue, null);
            }
        }

        public string GetStartItemEffect_RanmdomBomb()
        {

            List<IItem> claimedItem = null;
            _selectedStartItemDic.TryGetValue(ItemConstants.ITEM_EFFECT_ID.RandomBomb, out claimedItem);
            if (claimedItem!=null && claimedItem.Count > 0)
            {
                // Only the first claimed item is used. param_2 holds weights and param_3 holds
                // results, both split on |. Random.Range gives 0 to 99, and the first result whose
                // running weight total reaches that roll wins. Example: weights 20|30|50 and a
                // roll of 35 give the second result, since 20 < 35 ≤ 50. Lists of different
                // length, or totals below the roll, return an empty string.
                int randomNum = UnityEngine.Random.Range(0, 100);
                int currentLimitation = 0;

                IItem specialItem = claimedItem[0];
                string[] lotteryArray = ExtensionString.Split(specialItem.param_2.Trim(), "|");
                string[] resultArray = ExtensionString.Split(specialItem.param_3.Trim(), "|");
                if (lotteryArray.Length != resultArray.Length)
                {
                    Debug.LogError("Item Random Bomb erro " + specialItem.id);
                    return string.Empty;
                }
                List<int> lottery = new List<int>();
                for (int i = 0; i < lotteryArray.Length; i++)
                {
                    lottery.Add(int.Parse(lotteryArray[i]));
                }
                for (int i = 0; i < lottery.Count; i++)
                {
                    currentLimitation += lottery[i];
                    if (currentLimitation >= randomNum)
                    {
                        return resultArray[i];
                    }
                }
            }
            return string.Empty;
        }

        private Dictionary<ItemConstants.ITEM_EFFECT_ID, List<IItem>> _selectedStartItemDic = new Dictionary<ItemConstants.ITEM_EFFECT_ID, List<IItem>>();
        public List<int> selectedStartItemID;
        public void SetSeletectedStartItemID(List<int> ids)
        {
            // Items are grouped by effect id. Passing the same id twice adds the item twice, so
            // the getters above count its effect twice.
            selectedStartItemID = ids;
            _selectedStartItemDic.Clear();
            IItem item = null;
            for (int i = 0; i < selectedStartItemID.Count; i++)
            {
                item = ModelInstance.Instance.itemConfig.GetItemByID(selectedStartItemID[i]);
                if (!_selectedStartItemDic.ContainsKey(item.effect_id))
                    _selectedStartItemDic[item.effect_id] = new List<IItem>();
                _selectedStartItemDic[item.effect_id].Add(item);
            }

        }
        #endregion



        public void CheckMoveUpActivity()
        {
            // When the LevelMoveUp activity is open, maxMoves is raised by the activity bonus, and
            // the move display is updated only if the value changed. Example: 20 moves with a
            // bonus of 5 become 25.
            int oldMoves = round.maxMoves;
            round.maxMoves = CheckMoveUpActivity(round.maxMoves);
            if (oldMoves!=round.maxMoves)
            {
                EventManager.InvokeEvent(this, new GamingEventArgs.UpdateMovesEventArg() { leftMoves = round.maxMoves });
            }
        }
        private int CheckMoveUpActivity(int moveCount)
        {
            IActivityConfig model = ModelInstance.Instance.activityConfigService;
            if (model.IsOpenedActivity(ActivityType.LevelMoveUp))
            {
                return moveCount + model.levelMoveUpNum;
            }
            return moveCount;
        }
    }
}
