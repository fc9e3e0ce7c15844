/*
 * Pulls items of the tapped item's colour together around the tapped cell. CollectMagneticIndices
 * lists every swappable item of that colour. FindUsableIndices then grows a connected set of
 * swappable Magnetic cells of the same size, breadth-first from the tapped cell, and
 * GetOverflowNeighbors supplies more start cells, nearest ring first, when that set falls short.
 * Cells found in both lists are dropped, and each remaining coloured item moves into one remaining
 * target cell, whose item is removed and scored. The RenderMagneto phase follows, and
 * HandleMagnetoAnimationDone later runs the combo helper.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using strange.extensions.injector.api;
using UnityEngine;
using Object = System.Object;

namespace Alsanor.Hex4
{
    public class ActivateMagnetoCompanion : ActivateCompanion
    {
        [Inject] public ISettings settings { get; set; }
        [Inject] public IEntityCache repo { get; set; }
        [Inject] public ICurrentMove currentMove { get; set; }
        [Inject] public MoveItemToSignal moveItemTo { get; set; }
        [Inject] public IItemFactory itemFactory { get; set; }
        [Inject] public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }
        [Inject] public IItemHelper itemHelper { get; set; }
        [Inject] public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

        public override void Execute()
        {
            if (itemHelper.IsSwappable(activatedIndex))
            {
                skillType = CompanionTypeId.Magneto;

                var colorId = GetColorId(activatedIndex);
                if (colorId != ColorId.None)
                {
                    MoveItems(colorId);
                    // Origin and target both point at the tapped cell before the RenderMagneto
                    // phase starts.
                    currentMove.origin = currentMove.target = activatedIndex;
                    ActivatedCompanion();
                    passiveSkillDataPerRound_Game.UpdateCompanionFlagSp();
                    phases.Enter(PhaseType.RenderMagneto);
                }
            }
        }

        /// <summary>
        /// Example: red items sit at cells 5 (tapped), 9 and 12, so amount is 3. The search from 5
        /// gives usable [5, 6, 9] when 6 and 9 are Magnetic neighbours. Cells 5 and 9 appear in
        /// both lists and drop out, leaving magnetic [12] and usable [6], so the item at 12 moves
        /// to 6.
        /// </summary>
        private void MoveItems(ColorId colorId)
        {
            IList<int> magneticIndices = CollectMagneticIndices(colorId);
            int amount = magneticIndices.Count;
            var usableIndices = new List<int>();
            FindUsableIndices(amount, activatedIndex, usableIndices);
            // Overflow starts are tried in ring order, each adding its own connected group, until
            // enough cells are found or the candidates run out. A short result simply moves fewer
            // items.
            if (usableIndices.Count < amount)
            {
                Queue<int> overflowNeighborIndices = GetOverflowNeighbors(amount, activatedIndex, usableIndices);

                while (usableIndices.Count < amount && overflowNeighborIndices.Count > 0)
                {
                    int overflowIndex = overflowNeighborIndices.Dequeue();
                    if (!usableIndices.Contains(overflowIndex))
                    {
                        FindUsableIndices(amount, overflowIndex, usableIndices);
                    }
                }
            }

            // Usable never holds more than amount entries, and this step removes equal counts from
            // both lists, so magneticIndices[i] below is always in range.
            RemoveUsableMagnetics(usableIndices, magneticIndices);

            for (int i = 0; i < usableIndices.Count; i++)
            {
                int magneticIndex = magneticIndices[i];
                int neighborIndex = usableIndices[i];

                MoveMagneticItem(magneticIndex, neighborIndex);
            }
        }

        private void RemoveUsableMagnetics(IList<int> usableIndices, IList<int> magneticIndices)
        {
            // Walks backwards so that removing the current entry leaves the earlier, unvisited
            // positions valid.
            for (int i = usableIndices.Count - 1; i >= 0; i--)
            {
                int usableIndex = usableIndices[i];
                if (magneticIndices.Contains(usableIndex))
                {
                    magneticIndices.Remove(usableIndex);
                    usableIndices.Remove(usableIndex);
                }
            }
        }

        /// <summary>
        /// The start cell is added without checks. Neighbours join only when they are swappable,
        /// Magnetic and not already listed, and the search stops as soon as the list holds maxCount
        /// entries.
        /// </summary>
        private void FindUsableIndices(int maxCount, int startIndex, IList<int> usableIndices)
        {
            usableIndices.Add(startIndex);

            var traceIndices = new Queue<int>();
            traceIndices.Enqueue(startIndex);
            while (traceIndices.Count > 0 && usableIndices.Count < maxCount)
            {
                int index = traceIndices.Dequeue();

                IList<int> list = board.GetNeighborIndices(index);
                foreach (int neighborIndex in list)
                {
                    if (itemHelper.IsSwappable(neighborIndex) && IsMagnetic(neighborIndex) &&
                        !usableIndices.Contains(neighborIndex))
                    {
                        usableIndices.Add(neighborIndex);
                        if (usableIndices.Count == maxCount)
                        {
                            break;
                        }

                        traceIndices.Enqueue(neighborIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Scans rings of growing radius around startIndex for swappable Magnetic cells that are
        /// not already usable. It returns as soon as amount candidates are queued.
        /// </summary>
        private Queue<int> GetOverflowNeighbors(int amount, int startIndex, IList<int> usableIndices)
        {
            var overflowNeighborIndices = new Queue<int>();
            IList<IList<int>> neighborIndices = board.GetNeighborIndicesInRadius(startIndex, int.MaxValue);

            for (int ring = 0; ring < neighborIndices.Count; ring++)
            {
                IList<int> indexRing = neighborIndices[ring];

                for (int index = 0; index < indexRing.Count; index++)
                {
                    int currentIndex = indexRing[index];
                    if (itemHelper.IsSwappable(currentIndex) && IsMagnetic(currentIndex) &&
                        !usableIndices.Contains(currentIndex))
                    {
                        overflowNeighborIndices.Enqueue(currentIndex);

                        if (overflowNeighborIndices.Count >= amount)
                        {
                            return overflowNeighborIndices;
                        }
                    }
                }
            }

            return overflowNeighborIndices;
        }

        /// <summary>
        /// The target cell's item is removed and scored first, then the coloured item is animated
        /// into that cell. Finally a new empty item is placed at the cell it left, so that cell
        /// still holds an entity.
        /// </summary>
        private void MoveMagneticItem(int magneticIndex, int neighborIndex)
        {
            Entity neighborItem = board.GetItemAt(LayerId.Items, neighborIndex);
            removeAndScoreItem.Execute(neighborItem, new RemoveAndScoreItemHelper.Options() {removeView = true, spawnItem = false});

            Entity magneticItem = board.GetItemAt(LayerId.Items, magneticIndex);
            moveItemTo.Dispatch(magneticItem, neighborIndex, settings.magnetoCompanionAnimationDuration, false);

            Entity neighborPlaceHolder = repo.CreateEntity();
            itemFactory.InitEmptyItem(neighborPlaceHolder, magneticIndex, LayerId.Items);
            board.SetItemAt(LayerId.Items, neighborPlaceHolder, magneticIndex, false);
        }

        /// <summary>
        /// Includes the tapped cell itself, since Execute checked that it is swappable and has this
        /// colour, so the count is at least one.
        /// </summary>
        private IList<int> CollectMagneticIndices(ColorId colorId)
        {
            var indices = new List<int>();
            for (int i = 0; i < board.count; i++)
            {
                if (itemHelper.IsSwappable(i) && GetColorId(i) == colorId)
                {
                    indices.Add(i);
                }
            }

            return indices;
        }

        private bool IsMagnetic(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            return item.HasComponent(CId.Magnetic);
        }

        /// <summary>
        /// Returns ColorId.None for items without an ItemColor component.
        /// </summary>
        private ColorId GetColorId(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
            return itemColor != null ? itemColor.id : ColorId.None;
        }
    }

    /// <summary>
    /// Command that runs FindAndDissolveCombosHelper with true, so combos formed by the moved items
    /// can be resolved.
    /// </summary>
    public class HandleMagnetoAnimationDone : strange.extensions.command.impl.Command
    {
        [Inject] public FindAndDissolveCombosHelper findAndDissolveCombos { get; set; }

        public override void Execute()
        {
            findAndDissolveCombos.Execute(true);
        }
    }
}
