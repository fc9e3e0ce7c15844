/*
 * Lists swaps of adjacent items that count as valid moves by trying each swap on the real board.
 * For an ordinary pair, it swaps the two items in place, asks FindCombosHelper for combos seeded
 * from the two cells, then swaps them back, and records a PossibleMove if any combo appears. A
 * pair in which either item is always swappable is accepted without that test, as a two-item combo
 * marked isAlwaysSwappable, subject to extra rainbow-bomb rules. The board is changed temporarily
 * during Execute.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;

namespace Alsanor.Hex4 {
    public class FindPossibleMovesHelper : IFindPossibleMovesHelper {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public FindCombosHelper findCombosHelper { get; set; }
        [Inject]
        public IItemHelper itemHelper { get; set; }

        /// <summary>
        /// Holds the pair last tested with FindCombosHelper; it is cleared on entry, overwritten by
        /// each swap test, and read by the duplicate check before the next test.
        /// </summary>
        IList<int> _indices = new List<int>();

        /// <summary>
        /// possibleMoves is appended to, not cleared; with quitEarly true the method returns as
        /// soon as it holds any move, including moves present before the call. Passing
        /// checkAlwaysSwappable false sends always-swappable pairs through the ordinary swap test
        /// instead.
        /// </summary>
        public void Execute(IList<PossibleMove> possibleMoves, IList<int> indices, bool quitEarly, bool checkAlwaysSwappable = true) {
            _indices.Clear();

            for (int i = 0; i < indices.Count; i++) {
                int index = indices[i];

                if (!itemHelper.IsSwappable(index)) {
                    continue;
                }

                Entity itemA = board.GetItemAt(LayerId.Items, index);

                IList<int> neighbors = board.GetNeighborIndices(index);
                for (int j = 0; j < neighbors.Count; j++) {
                    bool hasAlwaysSwappable = itemA.HasComponent(CId.AlwaysSwappable);
                    // The duplicate check that follows skips a pair equal to the pair just
                    // swap-tested, because _indices holds only that last pair.
                    int neighborIndex = neighbors[j];

                    // Don't switch both indices of the item(-pair) to be switched inside the board, otherwise the move would be doubled
                    if (_indices.Contains(index) && _indices.Contains(neighborIndex)) {
                        continue;
                    }

                    // if we reach here and have always swappable ignore this check
                    bool inversedNeighbor = neighborIndex <= index;
                    // Without an always-swappable origin, each pair is tried only from its lower
                    // index. For cells 4 and 7, the pair is tried from 4, and from 7 only if the
                    // item at 7 is always swappable. The neighbor cell must be swappable in every
                    // case.
                    if ((!hasAlwaysSwappable && inversedNeighbor) || !itemHelper.IsSwappable(neighborIndex)) {
                        continue;
                    }

                    // Only use combos of items that can be moved.
                    Entity itemB = board.GetItemAt(LayerId.Items, neighborIndex);
                    // The pair counts as always swappable if either of its items is.
                    if (!hasAlwaysSwappable) {
                        hasAlwaysSwappable = itemB.HasComponent(CId.AlwaysSwappable);
                    }

                    if (checkAlwaysSwappable && hasAlwaysSwappable) {
                        ItemType neighborItemType = itemB.GetComponent<ItemType>(CId.ItemType);
                        // When the neighbor is a rainbow bomb, the always-swappable pair is listed
                        // only if the origin item is one of the six plain gem colors; otherwise
                        // this neighbor is skipped.
                        if (neighborItemType.id == ItemTypeId.RainbowBomb) {
                            ItemType itemAType = itemA.GetComponent<ItemType>(CId.ItemType);
                            bool oneOfGemColors = false;
                            switch (itemAType.id) {
                                case ItemTypeId.Gem_Color0:
                                case ItemTypeId.Gem_Color1:
                                case ItemTypeId.Gem_Color2:
                                case ItemTypeId.Gem_Color3:
                                case ItemTypeId.Gem_Color4:
                                case ItemTypeId.Gem_Color5:
                                    oneOfGemColors = true;
                                    break;
                            }
                            if (!oneOfGemColors) {
                                continue;                                
                            }
                        }

                        // When either check returns true, it also strips Activated from both
                        // items, so evaluating this condition can change the entities.
                        if (!HasDroppableAndRainbow(index, neighborIndex) && !HasDirtAndRainbow(index, neighborIndex)) {
                            Combo combo = new Combo();
                            combo.items.Add(index);
                            combo.items.Add(neighborIndex);

                            PossibleMove pm = new PossibleMove();
                            pm.resultingCombos.Add(combo);
                            pm.move.origin = index;
                            pm.move.target = neighborIndex;
                            pm.isAlwaysSwappable = true;

                            possibleMoves.Add(pm);
                        }
                    }
                    else if (!HaveSameColor(itemA, itemB)) {
                        // Items of the same color can't be moved.
                        // Test if switching the items results in a combo.
                        board.SwapItems(LayerId.Items, index, neighborIndex);

                        // Execute the command to find combos and see what happens if we switch the two items.
                        _indices.Clear();
                        // Only the two swapped cells seed the search, but combos reached from them
                        // through same-colored neighbors are still found whole.
                        _indices.Add(index);
                        _indices.Add(neighborIndex);

                        List<Combo> combos = new List<Combo>();
                        // quitEarly here makes FindCombosHelper stop after the first combo that is
                        // long enough.
                        findCombosHelper.Execute(combos, _indices, quitEarly);

                        // Switch them back as if nothing happened.
                        board.SwapItems(LayerId.Items, neighborIndex, index);

                        // See if we found at least one combo.
                        if (combos.Count > 0) {
                            // The move takes the list created for this swap test, so each move has
                            // its own combo list.
                            PossibleMove pm = new PossibleMove();
                            pm.resultingCombos = combos;
                            pm.move.origin = index;
                            pm.move.target = neighborIndex;
                            possibleMoves.Add(pm);
                        }
                    }

                    // quitEarly stops looking once it found ont possible move.
                    if (quitEarly && possibleMoves.Count > 0) {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// True when either item is droppable and either item is a rainbow bomb; in that case
        /// Activated is removed from both items before returning, and nothing changes otherwise.
        /// </summary>
        bool HasDroppableAndRainbow(int origin, int target) {
            Entity itemA = board.GetItemAt(LayerId.Items, origin);
            Entity itemB = board.GetItemAt(LayerId.Items, target);

            bool hasRainbow = false;
            bool hasDroppable = false;

            if (itemA.HasComponent(CId.Droppable) || itemB.HasComponent(CId.Droppable)) {
                hasDroppable = true;
            }

            if (HasItemType(itemA, ItemTypeId.RainbowBomb) || HasItemType(itemB, ItemTypeId.RainbowBomb)) {
                hasRainbow = true;
            }

            if (hasRainbow && hasDroppable) {
                if (itemA.HasComponent(CId.Activated)) itemA.RemoveComponent(CId.Activated);
                if (itemB.HasComponent(CId.Activated)) itemB.RemoveComponent(CId.Activated);                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule and side effect as HasDroppableAndRainbow, but for a dirt item paired with a
        /// rainbow bomb.
        /// </summary>
        bool HasDirtAndRainbow(int origin, int target) {
            Entity itemA = board.GetItemAt(LayerId.Items, origin);
            Entity itemB = board.GetItemAt(LayerId.Items, target);

            bool hasRainbow = false;
            bool hasDirt = false;

            if (HasItemType(itemA, ItemTypeId.Dirt) || HasItemType(itemB, ItemTypeId.Dirt)) {
                hasDirt = true;
            }
            if (HasItemType(itemA, ItemTypeId.RainbowBomb) || HasItemType(itemB, ItemTypeId.RainbowBomb)) {
                hasRainbow = true;
            }

            if (hasRainbow && hasDirt) {
                if (itemA.HasComponent(CId.Activated)) itemA.RemoveComponent(CId.Activated);
                if (itemB.HasComponent(CId.Activated)) itemB.RemoveComponent(CId.Activated);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when GetComponent yields null, and otherwise compares the type id.
        /// </summary>
        bool HasItemType(Entity item, ItemTypeId type) {
            ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
            if (itemType != null && itemType.id == type) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// False unless both items have a color and the colors are equal, so a pair where either
        /// item has no color still goes on to the swap test.
        /// </summary>
        bool HaveSameColor(Entity itemA, Entity itemB) {
            bool result = false;

            if (itemA.HasComponent(CId.ItemColor)) {
                ItemColor colorA = itemA.GetComponent<ItemColor>(CId.ItemColor);
                if (itemB.HasComponent(CId.ItemColor)) {
                    ItemColor colorB = itemB.GetComponent<ItemColor>(CId.ItemColor);
                    result = colorA.id == colorB.id;
                }
            }

            return result;
        }
    }
}
