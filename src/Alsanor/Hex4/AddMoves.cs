/*
 * Adds the injected number of moves to the round's move limit and, if moves now remain, puts the
 * round back into Running. While the game is paused, it changes only the phase stored for
 * resuming. Otherwise it stops viral spread and dispatches the next-move signal directly. It then
 * refreshes the score and moves UI and picks the companion animation from the moves left.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class AddMoves : Command
	{
		public AddMoves()
		{
		}

		[Inject]
		public int movesAmount {get;set;}

		[Inject]
		public IRound round {get;set;}

		[Inject]
		public IGamePhases phases {get;set;}

		[Inject]
		public PrepareNextMoveSignal prepareNextMove {get;set;}

		[Inject]
		public ICreamSpread viralSpread {get;set;}

		[Inject]
		public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimation {get;set;}

		[Inject]
		public ICompanion companion {get;set;}

        [Inject]
        public UpdateMovesUIHelper updateMovesUIHelper { get; set; }

        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        public override void Execute()
		{
			// Example: with maxMoves 20, moves 20 and movesAmount 5, maxMoves becomes 25, so the
			// check below passes because 20 < 25.
			round.maxMoves += movesAmount;
			if(round.moves < round.maxMoves)
			{
				round.gameMode = GameMode.Running;
				if(phases.currentType == PhaseType.Pausing)
				{
					// This replaces the phase that PauseGame stored, so ReceivingInput is stored
					// instead of whatever phase was interrupted.
					round.pausedPhase = PhaseType.ReceivingInput;
				}
				else
				{
					viralSpread.isSpreading = false;
					prepareNextMove.Dispatch();
				}
			}

            updateScoreAndObjectivesUIHelper.Execute();
            updateMovesUIHelper.Execute();

            // A maxMoves of zero or less gives -1, which skips the first branch below.
            int leftMoves = round.maxMoves > 0 ? round.maxMoves - round.moves : -1;
			// Example: with maxMoves 25 and moves 21, four moves are left, so no companion
			// animation is dispatched.
			if(leftMoves <= 5 && leftMoves > 0)
			{
			}
			else if(companion.state == CompanionState.Ready)
			{
				setCompanionCharacterAnimation.Dispatch("skill", true);
				this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "skill", isLoop = true });
			}
			else
			{
				setCompanionCharacterAnimation.Dispatch("normal", true);
				this.InvokeEvent(new GamingEventArgs.UpdateAvatarAnimationEventArg() { animationName = "normal", isLoop = true });
			}
		}
	}
}
