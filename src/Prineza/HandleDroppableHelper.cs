/*
 * Removes every droppable item standing on an exit cell and reports it to the caller. For each
 * such item, it registers one objective and marks the item for scoring unless scoring is
 * prevented. It counts any treasure box id on the victory view and raises a dissolve event when a
 * listener exists. It then removes and dissolves the item, plays its exit sound, and puts a new
 * empty item in its cell. The board, UI state and most services come from static model instances
 * rather than injection.
 */
using System.Collections.Generic;
using Entitas;
using calmefen;
using calmefen.Base;
using Alsanor.Hex4;

namespace Prineza {
    public class HandleDroppableHelper {
        [Inject]
        public DissolveItemHelper dissolveItemHelper { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public AnimationHelper animationHelper { get; set; }

        /// <summary>
        /// exitingItems gets one entry per removed item; FindAndDissolveCombosHelper treats a
        /// non-empty result as a reason to run item handling.
        /// </summary>
        public void Execute(IList<Entity> exitingItems) {
            IBoard board = LevelModelInstance.Instance.board;
            IUIState uiState = LevelModelInstance.Instance.uiState;
                        
            // Uses the loop counter directly as the cell index, from 0 to allIndices.Count - 1.
            for (int i = 0; i < board.allIndices.Count; i++) {
                Entity item = board.GetItemAt(LayerId.Items, i);
                if (item.HasComponent(CId.Droppable) && IsOnExit(i)) {
                    // Remove item.

                    RegisterObjective regObj = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
                    // The amount is set to 1, so each droppable that exits counts once toward
                    // objectives.
                    regObj.amount = 1;

                    if (!item.HasComponent(CId.PreventScoring)) {
                        item.EnsureComponent<ToBeScored>(CId.ToBeScored);
                    }
                    if (item.HasComponent(CId.TreasrureBoxID)) {
                        int boxID = item.GetComponent<TreasureBox>(CId.TreasrureBoxID).boxID;
                        int boxCount = 0;
                        // TryGetValue leaves boxCount at 0 for an unseen id, so the first box with
                        // id 5 stores 1 and the second stores 2.
                        uiState.victoryView.treasureBoxIDs.TryGetValue(boxID, out boxCount);
                        uiState.victoryView.treasureBoxIDs[boxID] = boxCount + 1;
                        // Removing the component after counting means the box cannot be counted
                        // again from this item.
                        item.RemoveComponent(CId.TreasrureBoxID);
                    }
                    
                    if (item.HasComponent(CId.ItemType)) {
                        var itemtype = item.GetComponent<ItemType>(CId.ItemType).id;
                        // The event is built only when a DissolveGameItemArg listener is
                        // registered; colorId is sent as None, and the view position is read
                        // before the item is removed.
                        if (EventManager.HasEventID<GamingEventArgs.DissolveGameItemArg>()) {
                            var itemView = item.GetComponent<ViewComponent>(CId.ViewComponent);
                            EventManager.InvokeEvent(new GamingEventArgs.DissolveGameItemArg() {
                                progress = round.progress,
                                itemType = itemtype, 
                                colorId = ColorId.None, 
                                viewPosition = itemView.view.GetWorldPosition(),
                                creationIndex = item.creationIndex,
                                delayTime = animationHelper.GetItemEventDelay(item)
                            });
                        }
                    }

                    RemoveAndScoreItemHelper removeAndScoreItem = LevelModelInstance.Instance.removeAndScoreItem;
                    // Neither removes the view nor spawns an item; the cell is refilled with an
                    // empty item at the end of this iteration.
                    removeAndScoreItem.Execute(item, new RemoveAndScoreItemHelper.Options() {
                        removeView = false,
                        spawnItem = false,
                    });

                    Damage damage = item.GetComponent<Damage>(CId.Damage);
                    dissolveItemHelper.Execute(item);                    
                    exitingItems.Add(item);

                    // Each exiting droppable plays the sound stored on its
                    // PlaySoundAtDroppableExit component.
                    PlaySound playSound = item.GetComponent<PlaySound>(CId.PlaySoundAtDroppableExit);
                    IAudioService audioService = ModelInstance.Instance.audioService;
                    audioService.Play(playSound.audioId, 0.26f, true);

                    IEntityCache itemCache = LevelModelInstance.Instance.entityCache;
                    Entity newItem = itemCache.CreateEntity();
                    IItemFactory itemFactory = LevelModelInstance.Instance.itemFactory;
                    // Fills the vacated cell with a fresh empty item in the items layer.
                    itemFactory.InitEmptyItem(newItem, i, LayerId.Items);
                }
            }
        }

        /// <summary>
        /// True if any entity in the cell's stack, on any layer, has an Exit component.
        /// </summary>
        static bool IsOnExit(int index) {
            bool isOnExit = false;

            IBoard board = LevelModelInstance.Instance.board;
            IList<Entity> items = board.GetItemsAt(index);
            foreach (Entity item in items) {
                if (item.HasComponent(CId.Exit)) {
                    isOnExit = true;
                    break;
                }
            }
            return isOnExit;
        }
    }
}
