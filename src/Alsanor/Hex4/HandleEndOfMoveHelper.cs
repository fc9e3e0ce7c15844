/*
 * Runs once at the end of each move, called through EnterHandleEndOfMove. It updates the per-move
 * color tallies, runs the companion's end-of-move step and checks the winning conditions. It
 * dispatches the round stats with the result and marks stone bombs again. It then takes exactly
 * one of four paths: victory, out of moves, climber at the top, or continuing to the next move.
 * Each path also refreshes the UI and the avatar and companion animations.
 */
using UnityEngine;
using Entitas;
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class HandleEndOfMoveHelper
	{
		public HandleEndOfMoveHelper () {}

		[Inject]
		public CheckWinningConditionsHelper checkWinningConditions {get;set;}

		[Inject]
		public IRound round { get; set;}

		[Inject]
		public ILevel level { get; set;}

		[Inject]
		public ILocalizationService localizationService {get;set;}

		[Inject]
		public HandleWinSignal handleWin {get;set;}

		[Inject]
		public HandleLossSignal handleLoss {get;set;}

		[Inject]
		public PrepareNextMoveSignal prepareNextMove {get;set;}

		[Inject]
		public UpdateRoundStatsSignal updateRoundStats {get;set;}

        [Inject]
        public UpdateMovesUIHelper updateMovesUIHelper { get; set; }

        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        [Inject]
        public IOverlayText overlayText { get; set; }

		[Inject]
		public IBoss boss { get; set; }

		[Inject]
		public IClimber climber { get; set; }
		
		[Inject]
		public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation { get; set; }
				
		[Inject]
		public IFindPossibleMovesHelper findPossibleMovesHelper {get;set;}
		
		[Inject]
		public IBoard board { get; set;}

		[Inject]
		public CheckCreatePossibleMovesSignal checkCreatePossibleMoves { get; set; }

		[Inject]
		public CreatePossibleMovesSignal createPossibleMoves { get; set; }

		[Inject]
		public IUIState uiState {get;set;}

		[Inject]
		public ILastHurrah lastHurrah { get; set; }

		[Inject]
		public HandleLastHurrahFinishedSignal handleLastHurrahFinished {get;set;}

		[Inject]
		public FindCombosHelper findComboHelper{ get; set; }

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IGamePhases phases{ get; set; }

		[Inject]
		public MoveEndCompanionHelper moveEndCompanion { get; set; }

		[Inject]
		public HandleWinHelper handleWinHelper { get; set; }

		[Inject]
		public EnterHandleItemsSignal enterHandleItems { get; set;}

		[Inject]
		public RespawnMagnetsSignal respawnMagnets { get; set;}

		public void Execute()
		{
			uiState.victoryView.CaculateMaxColorsByOneMove();
			uiState.victoryView.ClearGetColorsByOneMove();
			moveEndCompanion.Execute();

            // The checker writes its result into this holder, which is read right after the call.
            ReturnValue<bool> isGameWonValue = new ReturnValue<bool>();
			checkWinningConditions.Execute (isGameWonValue);
			bool isGameWon = isGameWonValue.value;
			updateRoundStats.Dispatch (isGameWon);

            // This is passed as false, so the out-of-moves and climber branches depend only on
            // their other conditions.
            bool forceNextMove = false;

			// This runs on every move end, before the result is handled, so every stone bomb item
			// carries ToActivateOnceOnHit again.
			ResetStoneBomb();

			HandleResult (isGameWon, forceNextMove);
		}

		private void ResetStoneBomb()
		{
			// The search result is copied into a new list, and the loop adds components while
			// iterating over that copy.
			IList<Entity> entities = new List<Entity>(board.FindItemsWithComponent (LayerId.Items, CId.StoneBomb));
			for(int i = 0, count = entities.Count; i < count; ++i)
			{
				Entity entity = entities[i];
				entity.EnsureComponent(CId.ToActivateOnceOnHit);
			}
		}

		private void HandleResult(bool isGameWon, bool forceNextMove)
		{
			if(isGameWon)
			{
				// When the companion is Ready, the skill phase is entered and the stored skill is
				// released instead. None of the victory steps below run on this call.
				if(companion.state == CompanionState.Ready)
				{
					phases.Enter(PhaseType.AutoUseSkill);
					calmefen.UIManager.GetUIComponent<GameSkillView_UGUI>().ReleaseEnergStorageSkill();
					return;
				}

				if(GameMediator_UGUI.Instance == null)
				{
					calmefen.Log.Warning("HandleEndOfMoveHelper HandleResult warning: missing GameMediator_UGUI.Instance");
					return;
				}

				// The flag is set before any victory work, so a second call for the same win
				// returns here and does not grant level data or achievements twice.
				if(GameMediator_UGUI.Instance.isGameWining) 
				{
					calmefen.Log.Warning("HandleEndOfMoveHelper HandleResult warning: game is wining state, don't need handle win result again");
					return;
				}
				GameMediator_UGUI.Instance.isGameWining = true;
				handleWinHelper.UpdateLevelDataAtTargetClear();
				handleWinHelper.UpdateWinAchievementData();

				calmefen.UIManager.OpenUI<VictoryClearView_UGUI> ();
				phases.Enter(PhaseType.Winning);
				// The injected references are copied into locals, and the queued delegate uses
				// these locals.
				HandleWinSignal _handlewin = handleWin;

				UpdateMovesUIHelper _updateGmaeUI = updateMovesUIHelper;
				UpdateScoreAndObjectivesUIHelper _updateScoreAndObjectiveHelper = updateScoreAndObjectivesUIHelper;
				SetCompanionCharacterAnimationSignal _setCompanionCharacterAnimation = setCompanionCharacterAnimation;

				// The delegate runs later through Loom with the argument 4, after TrackEvent has
				// already run. It dispatches the win signal only if a
				// PlayFlyBirdSpawnBombAnimation listener is registered at that time. The bomb
				// animation event is raised first when moves are left.
				Loom.QueueOnMainThread (delegate {
					if (calmefen.Base.EventManager.HasEventID<GamingEventArgs.PlayFlyBirdSpawnBombAnimation> ())
					{
						if(round.moves < round.maxMoves)
						{
							this.InvokeEvent(new GamingEventArgs.PlayFlyBirdSpawnBombAnimation());
						}
						_handlewin.Dispatch();
						_updateGmaeUI.Execute();
						_updateScoreAndObjectiveHelper.Execute();
						_setCompanionCharacterAnimation.Dispatch("combo",true);
						this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "combo", isLoop = true });
					}
				}, 4);
				TrackEvent ();
			}
			else if(PlayerOutOfMoves() && !forceNextMove)
			{
				List<PossibleMove> possibleMoves = new List<PossibleMove>();
				findPossibleMovesHelper.Execute(possibleMoves , board.allIndices, false, true);
				ReturnValue<bool> canCreatePossibleMoveValue = new ReturnValue<bool>();
				checkCreatePossibleMoves.Dispatch(canCreatePossibleMoveValue, possibleMoves);
				if(canCreatePossibleMoveValue.value)
				{
					createPossibleMoves.Dispatch();
				}
				else
				{
					respawnMagnets.Dispatch();
					phases.Enter(PhaseType.RenderMagnetBeforeLose);
                }
                updateScoreAndObjectivesUIHelper.Execute();
				updateMovesUIHelper.Execute();
				setCompanionCharacterAnimation.Dispatch("aseru", true);
				this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "aseru", isLoop = true });
			}
			else if(climber.climbersReachedTop.Count > 0 && !forceNextMove)
			{
				// The reason is also written to the defeat view state, so the defeat screen can
				// show why the round was lost.
				this.handleLoss.Dispatch(LossReasonId.ClimberReachedTop);
				this.uiState.defeatViewState.lossReason = LossReasonId.ClimberReachedTop;
                updateScoreAndObjectivesUIHelper.Execute();
				updateMovesUIHelper.Execute();
				setCompanionCharacterAnimation.Dispatch("aseru", true);
				this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "aseru", isLoop = true });
			}
			else 
			{
				GlobalUtility.BeginProfilerSample("HandleCascadeScoreMessage");
				// The cascade message is shown, and the cascade counter reset, before the next
				// move is prepared.
				HandleCascadeScoreMessage();
				GlobalUtility.EndProfilerSample("HandleCascadeScoreMessage");

				GlobalUtility.BeginProfilerSample("prepareNextMove");
				prepareNextMove.Dispatch();
				GlobalUtility.EndProfilerSample("prepareNextMove");

				// Example: level.maxMoves > 0, round.maxMoves 20 and moves 15 gives 15 + 5 >= 20.
				// In that case only the "aseru" avatar event is raised, and the companion signal
				// is not dispatched.
				if (level.maxMoves > 0 && (round.moves + 5) >= round.maxMoves)
				{
					GlobalUtility.BeginProfilerSample("UpdateAvatarAnimationEventArg");
					this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "aseru", isLoop = true });
					GlobalUtility.EndProfilerSample("UpdateAvatarAnimationEventArg");
				}
				else if(companion.state == CompanionState.Ready)
				{
					setCompanionCharacterAnimation.Dispatch("skill", true);
					this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "skill", isLoop = true });
				}
				else
				{
					GlobalUtility.BeginProfilerSample("UpdateAvatarAnimationEventArg");
					setCompanionCharacterAnimation.Dispatch("normal", true);
					this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "normal", isLoop = true });
					GlobalUtility.EndProfilerSample("UpdateAvatarAnimationEventArg");
				}
			}
		}

		/// <summary>
		/// Saves the moves used and left, and grades the win by the share of moves left. A share
		/// above 0.5 gives grade 2, below 0.2 gives 0, and anything else gives 1. Example: maxMoves
		/// 30 with 12 used gives 18/30 = 0.6, so grade 2; with 26 used it gives 4/30 ≈ 0.13, so
		/// grade 0. If maxMoves is 0, the float division gives NaN when moves is 0, which yields
		/// grade 1, and negative infinity otherwise, which yields grade 0.
		/// </summary>
		private void TrackEvent()
		{
			int surplusMove = round.maxMoves - round.moves;
			uiState.levelInfo.usedMoves = round.moves;
			uiState.levelInfo.overMoves = surplusMove;
			if(((float)surplusMove / round.maxMoves) > 0.5)
			{
				uiState.levelInfo.victoryDegree = 2;
			}
			else if(((float)surplusMove / round.maxMoves) < 0.2)
			{
				uiState.levelInfo.victoryDegree = 0;
			}
			else
			{
				uiState.levelInfo.victoryDegree = 1;
			}
		}

		/// <summary>
		/// A level whose maxMoves is zero or less never counts as out of moves.
		/// </summary>
		private bool PlayerOutOfMoves()
		{
			return level.maxMoves > 0 && round.moves >= round.maxMoves;
		}

		/// <summary>
		/// Chooses a message by cascade count: 3–5, 6–9 and 10 or more each use their own text key,
		/// and 0–2 show nothing. Example: 7 cascades use the "_4" key. The counter is reset to 0 in
		/// every case.
		/// </summary>
		private void HandleCascadeScoreMessage()
		{
			int cascades = round.cascades;
			string s = null;
			
			if(cascades >= 3 && cascades <= 5)
			{
				s = this.localizationService.GetText("ui_cascadereward_3");
			}
			else if(cascades >= 6 && cascades <= 9)
			{
				s = this.localizationService.GetText("ui_cascadereward_4");
			}
			else if(cascades >= 10)
			{
				s = this.localizationService.GetText("ui_cascadereward_5");
			}
			
			// An empty or missing localized text shows no overlay.
			if( string.IsNullOrEmpty(s) == false )
			{
				overlayText.Set(HintMessageType.Cascade, s);
			}
			
			round.cascades = 0;
		}
	}
}
