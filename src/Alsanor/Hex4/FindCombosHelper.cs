/*
 * Finds combos by flood-filling same-colored matchable items across board neighbors. Execute
 * starts a depth-first walk from each given index, using a stack of pending indices and a per-call
 * checked array sized to the whole board so an index joins at most one cluster, and emits a Combo
 * for each cluster at least round.comboMinLength long. The two working collections are reused
 * across clusters and calls and cleared before each new cluster.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class FindCombosHelper {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public IItemHelper itemHelper { get; set; }

        /// <summary>
        /// Cells of the cluster currently being grown; handed to the Combo constructor, then
        /// cleared when the next start index begins.
        /// </summary>
        IList<int> _potentialCombo = new List<int>();
        Stack<int> _matchingNeighbors = new Stack<int>();

        [PostConstruct]
        public void Reset() {
            _potentialCombo.Clear();
            _matchingNeighbors.Clear();
        }

        /// <summary>
        /// indices may be a small subset such as two swapped cells, yet the fill still spreads to
        /// any connected same-colored neighbor. With quitEarly true it returns right after the
        /// first combo that is long enough.
        /// </summary>
        public void Execute(IList<Combo> combos, IList<int> indices, bool quitEarly) {
            // See which items we already checked.
            bool[] hasChecked = new bool[board.allIndices.Count];

            for (int i = 0; i < indices.Count; i++) {
                int index = indices[i];
                // Skip if we already checked this item.
                if (hasChecked[index]) {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, index);

                // A non-matchable start is marked checked so it is not tried again.
                if (!IsMatchable(item, index)) {
                    hasChecked[index] = true;
                    continue;
                }

                _potentialCombo.Clear();
                _matchingNeighbors.Clear();

                ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
                ColorId color = itemColor.id;
                _matchingNeighbors.Push(index);

                // Walk across the grid and see if we encounter other items of the same color.
                while (_matchingNeighbors.Count > 0) {
                    int matchIndex = _matchingNeighbors.Pop();

                    // An index can be pushed more than once before it is popped, so duplicates are
                    // dropped here.
                    if (hasChecked[matchIndex]) {
                        continue;
                    }

                    hasChecked[matchIndex] = true;
                    // Looks promising.
                    _potentialCombo.Add(matchIndex);

                    IList<int> neighbors = board.GetNeighborIndices(matchIndex);
                    for (int j = 0; j < neighbors.Count; j++) {
                        int neighborIndex = neighbors[j];
                        if (hasChecked[neighborIndex]) {
                            continue;
                        }

                        // See if the neighbor is a matchable item.
                        Entity neighborItem = board.GetItemAt(LayerId.Items, neighborIndex);
                        // A non-matchable neighbor is settled for this call and marked checked; a
                        // matchable neighbor of another color stays unchecked so it can start its
                        // own cluster later.
                        if (!IsMatchable(neighborItem, neighborIndex)) {
                            hasChecked[neighborIndex] = true;
                            continue;
                        }

                        // See if the neighbor has the same color.
                        ItemColor neighborColor = neighborItem.GetComponent<ItemColor>(CId.ItemColor);
                        if (neighborColor.id == color) {
                            _matchingNeighbors.Push(neighborIndex);
                        }
                    }
                }

                // Create combo entity if needed, but only if the gem cluster is large enough.
                if (_potentialCombo.Count >= round.comboMinLength) {
                    // With comboMinLength 3, a cluster of two reds is discarded, while four
                    // connected reds become one combo of four indices.
                    Combo combo = new Combo(_potentialCombo);
                    combos.Add(combo);

                    if (quitEarly) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Matchable means the item has a color and its cell is not cover-constrained according to
        /// itemHelper.
        /// </summary>
        bool IsMatchable(Entity item, int index) {
            return item.HasComponent(CId.ItemColor) && !itemHelper.IsCoverConstrain(index);
        }
    }

}
