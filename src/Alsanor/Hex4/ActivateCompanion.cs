/*
 * Holds the shared bookkeeping run when a companion skill fires, plus two small helpers that drive
 * the companion's move counter. Subclass commands receive the activated board index and injected
 * game services. They call ActivatedCompanion to reset hint, companion, spread and climber flags
 * and to record stats and the skill objective, then use EnterHandleItemsPhase to continue the
 * round. PostSwapCompanionHelper counts remainingMoves down to zero, and MoveEndCompanionHelper
 * switches a Running companion to Charging once that count is zero.
 */
using strange.extensions.command.impl;
using Entitas;
using UnityEngine;
using System;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public abstract class ActivateCompanion : Command {

		[Inject]
		public int activatedIndex { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public ResetHintHelper resetHint { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IRoundStats roundStats { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public ICreamSpread viralSpread { get; set; }

		[Inject]
		public IClimber climber { get; set; }

		[Inject]
		public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }

        [Inject]
		public ICurrentMove move { get; set; }

		[Inject]
		public ITutorial tutorial { get; set; }

		[Inject]
		public EnterHandleItemsSignal enterHandleItems { get; set; }

		[Inject]
		public IObjectives objectives { get; set; }

		[Inject]
		public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound_Game passiveSkillDataPer_Game { get; set; }

		[Inject]
		public SetBackgroundColorSignal setBackgroundColor { get; set; }

		/// <summary>
		/// Reported to objectives by ActivatedCompanion, so a subclass must assign it before
		/// calling that method.
		/// </summary>
		public CompanionTypeId skillType;

		protected void ActivatedCompanion() {
			
			// Unless the companion is in the aseru state, the avatar is reset to the looping
			// normal animation, both through the signal and through the event manager.
			if( companion.currentState != "aseru" )
			{
				setCompanionCharacterAnimation.Dispatch( "normal", true );

                GamingEventArgs.UpdateAvatarAnimationEventArg e = new GamingEventArgs.UpdateAvatarAnimationEventArg();
				e.animationName = "normal";
				e.isLoop = true;
				EventManagerExtensionsClass.InvokeEvent( this, e );
			}

			move.origin = activatedIndex;
			resetHint.Execute();

			round.createPossibleMove = true;
			round.lastActionType = LastActionType.UseCompanion;

			companion.Reset();

			// Using a companion counts as a move without cream spread, and it stops any spreading
			// and climbing for this turn.
			viralSpread.movesWithoutSpread++;
			viralSpread.isSpreading = false;

			climber.shouldClimb = false;

			UpdateRoundStats();

			objectives.AddSkill( skillType, 1 );

			passiveSkillDataPer_Game.UpdateCompanionFlag();
			
            setBackgroundColor.Dispatch( new Alsanor.Utils.Math.Vector4<float>(){ r = 1, g = 1, b = 1, a = 1 } );
		}

		private void UpdateRoundStats() {
			// Archives how many moves the companion charged before this use, then restarts the
			// counter at -1; e.g. a history of [3] and a charge of 5 becomes [3, 5].
			roundStats.companionUsed++;
			roundStats.movesCompanionChargedHistory.Add( roundStats.movesCompanionCharged );
			roundStats.movesCompanionCharged = -1;
		}

		/// <summary>
		/// Virtual so a subclass can continue into a different phase; the base only dispatches the
		/// handle-items signal.
		/// </summary>
		protected virtual void EnterHandleItemsPhase() {
			enterHandleItems.Dispatch();
		}

		/// <summary>
		/// Only the Items layer is checked, so a colour on another layer does not count.
		/// </summary>
		protected bool HasColor( int index ) {
			Entity item = board.GetItemAt( LayerId.Items, index );
			bool hasColor = item.HasComponent( CId.ItemColor );
			return hasColor;
		}
	}

	public class MoveEndCompanionHelper {
        [Inject]
        public ICompanion companion { get; set; }

		[Inject]
		public IBoard board { get; set; }

		public void Execute() {
            // Charging starts only from Running, and only when no moves remain.
            if (companion.remainingMoves == 0 && companion.state == CompanionState.Running)
            {
                companion.state = CompanionState.Charging;
            }
		}
	}

	public class PostSwapCompanionHelper {

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		public void Execute() {
			DecreaseRemainingMoves();
		}

		protected void DecreaseRemainingMoves() {
            // The guard keeps the counter from going below zero.
            if (companion.remainingMoves > 0)
            {
                companion.remainingMoves--;
            }
		}
	}
}
