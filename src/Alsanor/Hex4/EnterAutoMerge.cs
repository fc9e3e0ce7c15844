/*
 * Runs the auto-merge phase, in which pairs of neighboring items that both carry AutoMerging are
 * combined into a type from BombMergeConstants. Execute builds the merge map and then calls
 * ProcessMerging, which scans the board. For each pair it finds, ProcessMerging calls MergeItems
 * to schedule delayed type changes. MoveItems then puts a new empty item in one cell, slides the
 * merging neighbor into the other cell and starts a move-and-fade animation. Removing AutoMerging
 * from both merged items keeps either one from pairing again in the same pass.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public class EnterAutoMerge : EnterPhase {
		[Inject] public IItemFactory itemFactory { get; set; }
		[Inject] public IEntityCache entityCache { get; set; }
		[Inject] public IRoundStats roundStats { get; set; }
		[Inject] public ILevel level { get; set; }
		[Inject] public IObjectives objectives { get; set; }
		[Inject] public IItemHelper itemHelper { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public ISettings settings { get; set; }
		/// <summary>
		/// Only these three directions are tried, and Shuffle reorders them before each candidate,
		/// so the chosen partner can vary when several neighbors qualify.
		/// </summary>
		private IList<int> _mergeDirections = new List<int>{BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH, BoardNeighbors.NORTH_EAST};

		/// <summary>
		/// Both delays are the same fixed 0.3, so the item's step and the neighbor's merged-type
		/// step are scheduled for the same time.
		/// </summary>
		private float currentTimeStamp {get{return 0.3f;}}
		private float nextTimeStamp {get{return 0.3f;}}

		private void ProcessMerging() {
			if (!level.superMergingEnabled) {
				return;
			}

			for (int i = board.count - 1; i >= 0; i--) {
				Entity item = board.GetItemAt(LayerId.Items, i); 
				// A candidate must be auto-merging, not activated, and free of a cover constraint.
				// The neighbor gets the same checks except the activated test.
				if (item.HasComponent(CId.AutoMerging) && !item.HasComponent(CId.Activated) && !itemHelper.IsCoverConstrain(i)) {
					_mergeDirections.Shuffle();
					foreach (int direction in _mergeDirections) {
						Entity neighbor = board.GetNeighbor(LayerId.Items, i, direction);
						var neighborIndex = board.GetNeighborIndex(i, direction);
						if (neighbor.HasComponent(CId.AutoMerging) && !itemHelper.IsCoverConstrain(neighborIndex)) {
							// A pair with no merge result moves on to the next direction. The
							// first successful merge ends the search for this item.
							bool merged = MergeItems(item, neighbor);
							if (!merged) {
								continue;
							}
							Entity emptyItem = entityCache.CreateEntity();
							itemFactory.InitEmptyItem(emptyItem, i, LayerId.Items);
							MoveItems(emptyItem, neighbor, BoardNeighbors.OPPOSITE_OF(direction));
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false and changes nothing when the pair has no merged type. Otherwise both
		/// entities get delayed steps and lose AutoMerging, a Companion_Skill_Add on either one is
		/// carried to the neighbor, and supersMerged rises by one.
		/// </summary>
		private bool MergeItems(Entity item, Entity neighbor) {
			ItemTypeId itemType = item.GetComponent<ItemType>(CId.ItemType).id;
			ItemTypeId neighborType = neighbor.GetComponent<ItemType>(CId.ItemType).id;
			string mergedItemType = BombMergeConstants.GetMergedType(itemType, neighborType);
			if (string.IsNullOrEmpty(mergedItemType)) {
				return false;
			}
			item.EnsureComponent<DelayedMerging>(CId.DelayedMerging).AddStep(currentTimeStamp, "o");
			neighbor.EnsureComponent<DelayedMerging>(CId.DelayedMerging).AddStep(nextTimeStamp, mergedItemType);
			neighbor.RemoveComponent(CId.AutoMerging);
			item.RemoveComponent(CId.AutoMerging);

			if (item.HasComponent(CId.Companion_Skill_Add) || neighbor.HasComponent(CId.Companion_Skill_Add)) {
				neighbor.EnsureComponent(CId.Companion_Skill_Add);
			}
			roundStats.supersMerged++;

			return true;
		}

		/// <summary>
		/// Swaps the two BoardPosition indices, queues a Merge event on whatever the board holds at
		/// each original cell, then writes each entity into the other's old cell. Example: empty at
		/// 12 and neighbor at 5 leaves empty at 5 and neighbor at 12. The entity the board held at
		/// 12 becomes the animation target.
		/// </summary>
		private void MoveItems(Entity emptyItem, Entity movableItem, int direction) {
			BoardPosition emptyBoardPosition = emptyItem.GetComponent<BoardPosition>(CId.BoardPosition);
			BoardPosition movableBoardPosition = movableItem.GetComponent<BoardPosition>(CId.BoardPosition);
			int emptyItemIndex = emptyBoardPosition.index;
			int movableItemIndex = movableBoardPosition.index;
			emptyBoardPosition.index = movableItemIndex;
			movableBoardPosition.index = emptyItemIndex;

			Entity emptyItemInBoard = board.GetItemAt(LayerId.Items, emptyItemIndex);
			var events = emptyItemInBoard.EnsureComponent<ItemEvents>(CId.ItemEvents);
			var itemEvent = new ItemEvents.Event { id = ItemEventId.Merge };
			events.events.Add(itemEvent);
			Entity movableItemInBoard = board.GetItemAt(LayerId.Items, movableItemIndex);
			events = movableItemInBoard.EnsureComponent<ItemEvents>(CId.ItemEvents);
			itemEvent = new ItemEvents.Event { id = ItemEventId.Merge };
			events.events.Add(itemEvent);
			board.SetItemAt(LayerId.Items, emptyItem, emptyBoardPosition.index, false);
			if( emptyItemIndex >= 0 && emptyItemIndex < board.count ) {
				board.SetItemAt(movableBoardPosition.layerId, movableItem, emptyItemIndex, false);
			}
			PlayMergeAnimation(movableItem, emptyItemInBoard);
		}
		
		/// <summary>
		/// Starts after a 0.1 delay. The movable view moves to the target view over 0.3 while a
		/// delay of equal length sets sprite alpha each frame: 1 - percent for one renderer set and
		/// percent for the other.
		/// </summary>
		void PlayMergeAnimation(Entity movableItem, Entity targetItem) {
			calmefen.InvokeS.Run(() => {
				var fromView = targetItem.GetComponent<ViewComponent>(CId.ViewComponent).view as ComponentView;
				var toView = movableItem.GetComponent <ViewComponent>(CId.ViewComponent).view as ComponentView;
				float backTime = 0.3f;
				var action1 = toView.gameObject.MoveTo(fromView.transform.position, backTime, true);
				var targetSpriteRenders = fromView.GetComponentsInChildren<SpriteRenderer>();  
				var originSpriteRenders = fromView.GetComponentsInChildren<SpriteRenderer>(); 
				var delayAction = calmefen.DelayTime.Create(action1.Duration);
					delayAction.onFrameFunc = ((float percent) => {
					if (targetSpriteRenders != null) {
						for (int i = 0; i < targetSpriteRenders.Length; i++) {
							var render = targetSpriteRenders[i];
							render.color = new Color(render.color.r, render.color.g, render.color.b, (1-percent));
						}
					}
					if (originSpriteRenders != null) {
						for (int i = 0; i < originSpriteRenders.Length; i++) {
							var render = originSpriteRenders[i];
							render.color = new Color(render.color.r, render.color.g, render.color.b, percent);
						}
					}
				});
				delayAction.RunAction(toView.gameObject);
			}, 0.1f, null);
		}

		public override void Execute() {
			// The map is built before ProcessMerging because MergeItems looks merged types up in
			// it.
			BombMergeConstants.InitMergeMap();
			ProcessMerging();
			Enter(PhaseType.AutoMerge);
		}
	}
}
