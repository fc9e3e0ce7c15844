/*
 * Picks a move to suggest as a hint and queues the item events that show it. GetBestMove ranks all
 * possible moves by how much they advance unmet color and type goals, and falls back to combo size
 * when nothing does. AddHintAnimation queues delayed Hint events on the move's two cells and
 * records those items for ResetHintHelper. Every other bomb on the board gets a Bomb_Standby
 * event.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;
using Entitas;

namespace Alsanor.Hex4 {
	public class PrepareHint : Command
	{
		[Inject] public IBoard board { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public IHint hint { get; set; }
		[Inject] public IFindPossibleMovesHelper findPossibleMoves { get; set; }
		[Inject] public ILevel level { get; set; }
		[Inject] public IObjectives objectives { get; set; }
		public override void Execute()
		{
			// Runs only while no items are hinted. A false result from the assertion stops
			// Execute.
			if (!Log.AssertWarning (hint.hintedItems.Count == 0, "PrepareHint called when hint was already active")) {
				return;
			}

			if(!round.showHint) {
				return;
			}

			IList<PossibleMove> allMoves = new List<PossibleMove>();
			findPossibleMoves.Execute(allMoves, board.allIndices, false, true);
			PossibleMove suggestedMove = GetBestMove(allMoves);

			// When no move is found the hint stays empty, but bombs still get standby events
			// below.
			if (suggestedMove != null) {
				hint.suggestedMove = suggestedMove;
				AddHintAnimation(suggestedMove.move.origin);
				AddHintAnimation(suggestedMove.move.target);
			}

			IList<int> itemIndices = board.allIndices;
			for(int i = 0; i < itemIndices.Count; i++) {
				// Bombs on the hinted cells are skipped, so they keep their Hint event.
				if (suggestedMove != null && (itemIndices[i] == suggestedMove.move.origin || itemIndices[i] == suggestedMove.move.target)) {
					continue;
				}

				Entity item = board.GetItemAt(LayerId.Items, itemIndices[i]);
				ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
				if (BombMergeConstants.IsBomb(itemType.id)) {
					ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
					ItemEvents.Event itemEvent = new ItemEvents.Event {
						id = ItemEventId.Bomb_Standby,
						delay = 1.0f
					};
					itemEvents.events.Add(itemEvent);
				}
			}
		}

		private void AddHintAnimation(int index) {
			Entity item = board.GetItemAt(LayerId.Items, index);
			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			// Level 25 and above waits 4.0 before the hint shows, and level 24 and below waits
			// 2.5.
			float delay = level.levelNum > 24 ? 4.0f : 2.5f;
			ItemEvents.Event hintEvent = new ItemEvents.Event { id = ItemEventId.Hint, delay = delay };
			events.events.Add(hintEvent);
			hint.hintedItems.Add(item);
		}

		/// <summary>
		/// Returns the most frequent color among combo items that have an ItemColor, or None if
		/// none of them do. On a tie the key enumerated first keeps the lead, because the
		/// comparison is strict.
		/// </summary>
		private ColorId GetComboColorID(Combo combo) {
			var colorDic = new Dictionary<ColorId, int>();
			for(int i = 0; i < combo.items.Count; i++) {
				Entity item = board.GetItemAt(LayerId.Items, combo.items[i]);
				if (item.HasComponent(CId.ItemColor)) {
					ColorId colorID = item.GetComponent<ItemColor>(CId.ItemColor).id;
					int value = 0;
					colorDic.TryGetValue(colorID, out value);
					value++;
					colorDic[colorID] = value;
				}
			}

			int maxCount = 0;
			ColorId maxID = ColorId.None;
			foreach(var cid in colorDic.Keys) {
				if ( colorDic[cid] > maxCount) {
					maxID = cid;
					maxCount = colorDic[cid];
				}
			}
			return maxID;
		}

		private PossibleMove GetBestMove(IList<PossibleMove> moves) {
			List<ColorId> scoreColor = new List<ColorId>();
			// A condition's colors are added while the running sum of their counts is still below
			// its amount. Example: Red then Blue, amount 10, counts 4 and 8: Red is added at 4,
			// and Blue is not added at 12.
			foreach(ColorWinningCondition cwc in level.colorWinningConditions) {
				int amount = 0;
				foreach(ColorId cid in cwc.colors) {
					amount += objectives.GetColorCount(cid);
					if (amount < cwc.amount) {
						scoreColor.Add(cid);
					}
				}
			}

			List<ItemTypeId> hitTypeIDs = new List<ItemTypeId>();
			foreach(var q in level.typeWinningConditions) {
				int countTarget = objectives.GetTypeCount(q.Key);
				int allCount = q.Value + round.GetExtraWinningCondition(q.Key);
				// A type is still wanted when the required amount plus the round's extra exceeds
				// the collected count.
				if (allCount > countTarget) {
					hitTypeIDs.Add(q.Key);
				}
			}

			int maxScore = 0;
			int maxHitScore = 0;
			PossibleMove bestMove = null;
			for (int i = 0, cnt = moves.Count; i < cnt; ++i) {
				PossibleMove move = moves[i];
				List<int> hitCells = new List<int>();
				int score = 0;
				int hitScore = 0;
				int comboCount = move.resultingCombos.Count;
				for(int j = 0; j < comboCount; j++) {
					Combo combo = move.resultingCombos[j];
					score += combo.items.Count;
					ColorId cid = GetComboColorID(combo);
					if (scoreColor.Count > 0 && cid != ColorId.None) {
						if (scoreColor.Contains(cid)) {
							hitScore += combo.items.Count;
						}
					}
					if (hitTypeIDs.Count > 0) {
						for(int k = 0; k < combo.items.Count; k++) {
							int comboItemIndex = combo.items[k];
							AddHitBackground(comboItemIndex, hitTypeIDs, hitCells);
							IList<int> neighborIndexes = board.GetNeighborIndices(comboItemIndex);
							for(int cyc2 = 0; cyc2 < neighborIndexes.Count; ++cyc2) {
								AddHittableByNeighborType(neighborIndexes[cyc2], hitTypeIDs, hitCells);
							}
						}
					}
				}

				// Once any move has hit value, only hit value decides. Example: A has score 6 and
				// no hits, so it is chosen. B has score 3 and one hit cell, so it replaces A. C
				// has score 9 and no hits, and it loses because 0 is not above 1.
				if (maxHitScore > 0 || hitScore > 0 || hitCells.Count > 0) {
					if (hitScore + hitCells.Count > maxHitScore) {
						bestMove = move;
						maxHitScore = hitScore + hitCells.Count;
					}
				} else if(score > maxScore) {
					bestMove = move;
					maxScore = score;
				}
			}
				
			// With no scored move, the first always-swappable move is returned, or null when there
			// is none.
			if (bestMove == null) {
				for (int i = 0; i < moves.Count; ++i) {
					PossibleMove move = moves[i];
					if (move.isAlwaysSwappable) {
						return move;
					}
				}
			}

			return bestMove;
		}

		/// <summary>
		/// Adds the index once when background fields are wanted and an entity there is a
		/// background field.
		/// </summary>
		private void AddHitBackground(int index, List<ItemTypeId> itemTypeIds, List<int> uniqueIndex) {
			if (itemTypeIds.Contains(ItemTypeId.BackgroundField)) {
				IList<Entity> items = board.GetItemsAt(index);
				for (int j = 0, cnt = items.Count; j < cnt; ++j) {
					Entity item = items[j];
					if (item.HasComponent(CId.ItemType)) {
						ItemTypeId itemType = item.GetComponent<ItemType> (CId.ItemType).id;
						if (itemType == ItemTypeId.BackgroundField && !uniqueIndex.Contains(index)) {
							uniqueIndex.Add(index);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds a neighbor index once when it holds a HittableByNeighbor entity of a wanted type.
		/// </summary>
		private void AddHittableByNeighborType(int index, List<ItemTypeId> itemTypeIds, List<int> uniqueIndex) {
			IList<Entity> items = board.GetItemsAt(index);
			for (int j = 0, cnt = items.Count; j < cnt; ++j) {
				Entity item = items[j];
				if (item.HasComponent(CId.HittableByNeighbor)) {
					ItemTypeId itemType = item.GetComponent<ItemType> (CId.ItemType).id;
					if (itemTypeIds.Contains(itemType) && !uniqueIndex.Contains(index)) {
						uniqueIndex.Add(index);
					}
				}
			}
		}
	}


}
