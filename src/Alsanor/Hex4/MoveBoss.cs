/*
 * Moves a damaged, non-stunned boss to a random cell where all its parts fit, and always runs
 * refilling afterwards. FindNextPosition gathers every other cell that HasEnoughFreeSpaceForBoss
 * accepts. For each part offset, the item at the destination is recycled and dissolved, the entity
 * at the old part cell moves there, and a new empty item fills the vacated cell. Cells with a
 * Switcher or Pipe field, neighbours off the board and blocked stacks are rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Make the boss jump to a new position.
    /// </summary>
    public class MoveBoss : Command
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IItemFactory factory { get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set;}

        [Inject]
        public HandleRefillingHelper handleRefilling { get; set;}

        [Inject]
        public IBoss boss { get; set; }

        [Inject]
        public EnterHandleItemsSignal enterHandleItems { get; set; }

        [Inject]
        public ResetItemSignal resetItem { get; set; }

        [Inject]
        public DissolveItemHelper dissolveItem { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        public override void Execute() { 
            int bossHealth = objectives.GetTypeCount(ItemTypeId.Boss);
            // The boss moves only after taking damage: with 10 hitpoints, a remaining count of 9
            // moves it, while 10 does not.
            if (bossHealth < boss.currentBossData.hitpoints && !boss.isStunned) {
                // This local shadows the boss property, so the injected service is reached through
                // this.boss.
                BossData boss = this.boss.currentBossData;
                int currentIndex = this.boss.currentBoss.GetComponent<BoardPosition>(CId.BoardPosition).index;
                int nextIndex = FindNextPosition(boss, currentIndex);
                if (nextIndex != -1) {
                    for (int i = 0; i < boss.partOffsets.Length; i++) {
                        // Move Item model
                        int offset = boss.partOffsets[i];
                        // An offset of NONE means the part sits on the anchor cell itself.
                        int oldIndex = offset != BoardNeighbors.NONE ? board.GetNeighborIndex(currentIndex, offset) : currentIndex;
                        int newIndex = offset != BoardNeighbors.NONE ? board.GetNeighborIndex(nextIndex, offset) : nextIndex;

                        // Move old item to new empty index
                        Entity item = board.GetItemAt(LayerId.Items, newIndex);
                        // The destination item is marked Recycle before dissolving, so it is
                        // destroyed rather than kept.
                        item.AddComponent(CId.Recycle); // Destroy old item
                        dissolveItem.Execute(item);

                        Entity emptyItem = board.GetItemAt(LayerId.Items, oldIndex);
                        // The move animates over 0.5 seconds, while SetItemAt updates the board
                        // slot immediately.
                        moveItemTo.Dispatch(emptyItem, newIndex, 0.5f, false);
                        board.SetItemAt(LayerId.Items, emptyItem, newIndex);

                        // Fill old index with new empty item
                        Entity newEmptyItem = entityCache.CreateEntity();
                        factory.InitEmptyItem(newEmptyItem, oldIndex, LayerId.Items);
                        board.SetItemAt(LayerId.Items, newEmptyItem, oldIndex);
                    }
                }
            }
            // Refilling runs whether or not the boss moved.
            handleRefilling.Execute();
        }

        private int FindNextPosition(BossData boss, int currentPosition) {
            List<int> validPositions = new List<int>();
            for (int i = 0; i < board.count; i++) {
                if (i != currentPosition && HasEnoughFreeSpaceForBoss(i)) {
                    validPositions.Add(i);
                }
            }
            if (validPositions.Count > 0) {
                return validPositions[UnityEngine.Random.Range(0, validPositions.Count)];
            }
            // -1 means no cell fits, and Execute then leaves the boss in place.
            return -1;
        }

		private bool HasEnoughFreeSpaceForBoss(int index) {
			BossData boss = this.boss.currentBossData;
			bool hasSpace = true;
			Entity field = board.GetItemAt(LayerId.Fields, index);
			// The anchor cell's field is checked before any part offsets are resolved.
			if (field.HasComponent(CId.Switcher) || field.HasComponent(CId.Pipe)) {
				hasSpace = false;
				return hasSpace;
			}
			for (int i = 0; i < boss.partOffsets.Length; i++) {
				int offset = boss.partOffsets[i];
				int biasIndex = offset != BoardNeighbors.NONE ? board.GetNeighborIndex(index, offset) : index;
				if (!IsFree(biasIndex)) {
					hasSpace = false;
					break;
				}
			}
			return hasSpace;
		}

		private bool IsFree(int index) {
			// Neighbour lookups can yield indices off the board; those count as not free.
			if (index < 0 || index >= board.count) {
				return false;
			}
			bool result = true;
			IList<Entity> itemsAtPosition = board.GetItemsAt(index);
			// The second entity in the cell's stack is the item tested for Swappable or Empty.
			Entity item = itemsAtPosition[1];
            Entity field = board.GetItemAt(LayerId.Fields, index);
            if (field.HasComponent(CId.Switcher) || field.HasComponent(CId.Pipe)) {
                return false;
            }
			// A cell is free only if that item is swappable or empty and no entity in the stack
			// has Blocking or SwapBlocking.
			if (item.HasComponent (CId.Swappable) || item.HasComponent(CId.Empty)) {
				for (int i = 0; i < itemsAtPosition.Count; i++) {
					Entity entity = itemsAtPosition [i];
					if (entity.HasComponent (CId.Blocking) || entity.HasComponent (CId.SwapBlocking)) {
						result = false;
						break;
					}
				}
			} else {
				result = false;
			}
			return result;
		}
    }
}
