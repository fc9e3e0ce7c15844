/*
 * Command for one cream-spreading step that converts at most one cell per call. Cells are visited
 * in random order, with one cream factory moved to the front if present. For the first cream item
 * that has an infectable, unblocked neighbor, that neighbor is removed and replaced by a new cream
 * item. Copy, delayed-show and remove events are queued on the entities involved. The phase always
 * moves on to RenderResultingBoard, whether or not anything spread.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
    public class HandleCreamSpreading : Command {
        [Inject]
        public ICreamSpread viralSpread { get; set; }
        [Inject]
        public IItemFactory itemFactory { get; set; }
        [Inject]
        public IGamePhases phases { get; set; }
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IAudioService audioService { get; set; }
        [Inject]
        public DelayMoveItemToSignal delayMoveItemTo { get; set; }
        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IEntityCache itemCache { get; set; }
        [Inject]
        public RemoveAndScoreItemHelper removeAndScore { get; set; }
        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public UpdateMovesUIHelper updateMovesUIHelper { get; set; }

        [Inject]
        public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper { get; set; }

        public override void Execute() {
            // Reset on every call, before and regardless of whether a spread happens.
            viralSpread.isSpreading = false;

            // A copy is shuffled, so board.allIndices keeps its own order.
            List<int> gridIndices = new List<int>(board.allIndices);
            gridIndices.Shuffle();
            // Runs after the shuffle so the factory-first rule is not undone; only the first cream
            // factory found is moved to the front, and any others keep their random places.
            CreamFactoryPriority(ref gridIndices);

            bool turnDone = false;

            // turnDone ends both loops after the first spread, so one call converts at most one
            // cell.
            for (int i = 0, max = gridIndices.Count; i < max && !turnDone; i++) {
                int index = gridIndices[i];
                Entity item = board.GetItemAt(LayerId.Items, index);
                if (item.HasComponent(CId.Cream)) {
                    // We ignore neighbours that we are not able to spread to.
                    // We also ignore as well if there are no infectable bonbons.
                    IList<int> candidates = board.GetNeighborIndices(index);
                    // Neighbors are tried in random order, so the direction of the spread is
                    // random.
                    candidates.Shuffle();

                    for (int j = 0, count = candidates.Count; j < count && !turnDone; j++) {
                        int item2Index = candidates[j];
                        Entity item2 = board.GetItemAt(LayerId.Items, item2Index);
                        if (!item2.HasComponent(CId.Infectable) || itemHelper.IsBlocked(item2Index)) {
                            continue;
                        }

                        // Spread the cream to another available bonbon.
                        int direction = board.GetDirection(index, item2Index);

                        // The infected item is marked PreventScoring before it goes to
                        // removeAndScore. Its destroy delay is twice snapInDuration plus 0.7
                        // seconds; for example, a snapInDuration of 0.3 gives 1.3.
                        item2.AddComponent(CId.PreventScoring);
                        item2.EnsureComponent<Delay>(CId.DelayDestroy).delay = settings.snapInDuration * 2 + 0.7f;
                        removeAndScore.Execute(item2, new RemoveAndScoreItemHelper.Options() { removeView = true, spawnItem = false });

                        Entity newItem = itemCache.CreateEntity();
                        itemFactory.InitCreamItem(newItem, item2Index);

                        // The new cream takes the removed item's place in the items layer at the
                        // same cell.
                        board.SetItemAt(LayerId.Items, newItem, item2Index, false);
                        AddDelayShowItemEvent(newItem);
                        // The source cream gets a Copy event carrying the direction toward the
                        // target, the new cream a delayed-show event, and the removed item a
                        // Remove event.
                        AddCopyItemEvent(item, direction, item2Index);
                        AddItemEvent(item2);

                        audioService.Play(AudioId.GrowDirt, 0.26f, true);
                        turnDone = true;

                        // Each spread adds 1 to the cream winning-condition count before the
                        // score, objectives and moves UI are refreshed.
                        round.AddToWinningCondition(ItemTypeId.Cream, 1);
                        updateScoreAndObjectivesUIHelper.Execute();
                        updateMovesUIHelper.Execute();
                    }
                }
            }

            phases.Enter(PhaseType.RenderResultingBoard);
        }

        /// <summary>
        /// Moves the first cell that holds a cream factory to position 0, keeping the relative
        /// order of all other cells, and stops after that one move.
        /// </summary>
        void CreamFactoryPriority(ref List<int> indices) {
            for (int i = 0; i < indices.Count; i++) {
                Entity item = board.GetItemAt(LayerId.Items, indices[i]);
                if (item.HasComponent(CId.Cream) && item.HasComponent(CId.Factory)) {
                    int index = indices[i];
                    indices.RemoveAt(i);
                    indices.Insert(0, index);
                    break;
                }
            }
        }

        /// <summary>
        /// Each of the three event helpers appends one event to the item's ItemEvents component
        /// obtained through EnsureComponent; only the Copy event carries an option, the direction.
        /// </summary>
        private void AddItemEvent(Entity item) {
            var component = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var evt = new ItemEvents.Event() {
                id = ItemEventId.Remove
            };
            component.events.Add(evt);
        }

        private void AddCopyItemEvent(Entity item, int direction, int targetIndex) {
            var component = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var evt = new ItemEvents.Event() {
                id = ItemEventId.Copy
            };
            evt.options["direction"] = direction;
            component.events.Add(evt);
        }

        private void AddDelayShowItemEvent(Entity item) {
            var component = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var evt = new ItemEvents.Event() {
                id = ItemEventId.DelayShowCream
            };
            component.events.Add(evt);
        }
    }
}
