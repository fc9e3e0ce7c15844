/*
 * Chooses and plays a swap for the AI player. FindOptimizeMove gets every legal move from
 * findPossibleMovesHelper and simulates each move's resulting combos. Combos of one or two items
 * go through AIExcuteBomb and longer ones through AIExcuteNormalCombo, and both add their hits to
 * the pre-move tally in AILevelObjectiveTrack. The move with the highest tally wins, or a random
 * one if none scores. SwapItems then writes the chosen cells into the shared current move, sends
 * both items to each other's cells and hands control to the phase machine, which AIFrameUpdate
 * drives.
 */
using System;
using System.Collections.Generic;
using Entitas;
using Alsanor.Hex4;
using UnityEngine;

namespace Hex4AI
{
	public class AIDrag
	{
		/// <summary>
		/// Created on the first read of Instance and reused after that.
		/// </summary>
		private static AIDrag _instance = null;

		public AIDrag()
		{
		}

		public static AIDrag Instance {
			get {
				if(_instance == null) {
					_instance = new AIDrag();
				}
				return _instance;
			}
		}       


		[Inject] 
		public IFindPossibleMovesHelper findPossibleMovesHelper {
			get;
			set;
		}

		[Inject]
		public IBoard board {
			get;
			set;
		}      

		[Inject]
		public IItemHelper itemHelper {
			get;
			set;
		}

		[Inject] 
		public ICurrentMove move {
			get;
			set;
		}

		[Inject]
		public MoveItemToSignal moveItemTo {
			get;
			set;
		}


		[Inject]
		public IGamePhases phases {
			get;
			set;
		}

		[Inject]
		public IObjectives objectives {
			get;
			set;
		}


		/// <summary>
		/// Logs an error and changes nothing when no move can be chosen.
		/// </summary>
		public void ExcuteDrag ()
		{
			var remainitem = objectives.GetColorCount(ColorId.Color2);
			var remainbg = objectives.GetTypeCount(ItemTypeId.BackgroundField);


		    PossibleMove bestMove = FindOptimizeMove ();
			if (bestMove != null) {				
				SwapItems (bestMove);
			} else {
				Debug.LogError ("No possible move");
			}
		}

		/// <summary>
		/// Returns null only when the helper reports no moves at all. Otherwise it always returns
		/// one of the reported moves.
		/// </summary>
		private PossibleMove FindOptimizeMove ()
		{
			PossibleMove currentMove = null;
			PossibleMove bestMove = null;
			IList<PossibleMove> moves = new List<PossibleMove> ();
			findPossibleMovesHelper.Execute (moves, board.allIndices, false, true);
			if (moves.Count <= 0) {
				Debug.LogError ("AI could not find possible move ");
				return bestMove;
			}

			int maxObjectiveCount = 0;
			for (int i = 0; i < moves.Count; i++) {
				int objectiveCountForPreMove = 0;

				// The tally is cleared for each candidate so its score covers only this move's
				// combos.
				AILevelObjectiveTrack.Instance.RestObjectiveCountForPreMove ();
				currentMove = moves [i];
				for (int k = 0; k < currentMove.resultingCombos.Count; k++) {
					Combo item = currentMove.resultingCombos [k];
					// A combo of at most two items is read as a swap of two special items (origin
					// at index 0, target at index 1). For example, items [12, 13] go to
					// ExcuteBombCombo, while [12, 13, 14] is scored as a plain match.
					if (item.items.Count <= 2) {
						ExcuteBombCombo (item);
					} else {
						ExcuteNormalCombo (item);
					}
				}
				objectiveCountForPreMove = AILevelObjectiveTrack.Instance.GetObjectiveCountForPreMove ();

				// The comparison is strict, so the earliest of several equal scores is kept and a
				// move scoring zero is never picked here.
				if (maxObjectiveCount < objectiveCountForPreMove) {
					maxObjectiveCount = objectiveCountForPreMove;
					AILevelObjectiveTrack.Instance.RecoardObjectiveCountForBestMove ();
					bestMove = currentMove;
				}
			}


			// The integer overload of Random.Range excludes its upper bound, so the index stays
			// within 0 to Count-1.
			if (bestMove == null) {
				int secureIndex = UnityEngine.Random.Range (0, moves.Count);
				bestMove = moves [secureIndex];
			}

			return bestMove;
		}



		private void ExcuteNormalCombo ( Combo combo )
		{
			AIExcuteNormalCombo.Instance.ExcuteNormalCombo (combo.items);
		}


		/// <summary>
		/// Temporarily swaps the two items on the board so each one sits where the move would put
		/// it. It fires the special from there and swaps back at the end, so the next candidate
		/// sees the board unchanged.
		/// </summary>
		private void ExcuteBombCombo ( Combo combo )
		{
			AIExcuteBomb.Instance.ResetBombIndex ();
			int origin = combo.items [0];
			int target = combo.items [1];

			board.SwapItems(LayerId.Items, origin, target);
			// originDirection points from origin to target, which is the way the item now at
			// target travelled; targetDirection is the reverse.
			int originDirection = board.GetDirection( origin, target );
			int targetDirection = board.GetDirection( target, origin );

			var targetItem = board.GetItemAt(LayerId.Items, target);
			var originItem = board.GetItemAt(LayerId.Items, origin);
			

			// When both items are always-swappable, both fire in the direction each moved, with a
			// random colour. Otherwise only the item now at target fires. It takes the origin
			// item's colour, or the target item's colour when the origin item has none.
			if (targetItem.HasComponent (CId.AlwaysSwappable) && originItem.HasComponent (CId.AlwaysSwappable)) {
				
				AIExcuteBomb.Instance.ExcuteBombRecursively (targetItem, originDirection, ColorId.Random);
				AIExcuteBomb.Instance.ExcuteBombRecursively (originItem, targetDirection, ColorId.Random);
			} else {
				var color = ColorId.None;
				if (originItem.HasComponent(CId.ItemColor)) {
					color = originItem.GetComponent<ItemColor> (CId.ItemColor).id;
				} else {
					color = targetItem.GetComponent<ItemColor> (CId.ItemColor).id;
				}
				AIExcuteBomb.Instance.ExcuteBombRecursively (targetItem, originDirection, color);
			}


			board.SwapItems(LayerId.Items, target, origin);
		}


		//Item状態遷移メソッド
		private void SwapItems (PossibleMove bestMove)
		{
			// The cells are stored in the shared current move before either item is dispatched.
			// The phase machine then continues from the snapping-in render phase.
			int origin = bestMove.move.origin;
			int target = bestMove.move.target;

			Entity originItem = board.GetItemAt(LayerId.Items, origin);
			Entity targetItem = board.GetItemAt(LayerId.Items, target);

			move.origin = origin;
			move.target = target;
			moveItemTo.Dispatch(originItem, target, 0.0f, false);
			moveItemTo.Dispatch(targetItem, origin, 0.0f, false);

			phases.Enter (PhaseType.RenderSnappingIn);
		}


		/// <summary>
		/// Steps the phases inside a single call and returns only once AIManager.isAIRun is false.
		/// </summary>
		public void AIFrameUpdate() 
		{
			while (AIManager.isAIRun) {
				phases.Update ();
			}
		}
	}
}
