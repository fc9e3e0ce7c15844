/*
 * Partitions the board into clusters of connected cells that pass a configurable test and measures
 * how connected each cluster is. Execute stores the option flags in a field that ShouldUseItem
 * reads through the flag properties. It then runs a breadth-first search from each unchecked
 * usable cell. Every visited cell joins the current GemCluster and adds its count of usable
 * unchecked neighbors. Neighbors that fail the test but hold a color or are swappable add weighted
 * extra connections taken from settings.
 */
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class FindGemClustersHelper {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IItemHelper itemHelper { get; set; }
        [Inject]
        public ISettings settings { get; set; }

        /// <summary>
        /// Set at the start of each Execute and read by the four flag properties during that call;
        /// it keeps its value after the call.
        /// </summary>
        Options options;

        bool _ignoreEmpties { get { return (options & Options.IgnoreEmpties) == Options.IgnoreEmpties; } }
        bool _useAllHitableItems { get { return (options & Options.UseAllHitableItems) == Options.UseAllHitableItems; } }
        bool _useDroppables { get { return (options & Options.UseDroppables) == Options.UseDroppables; } }
        bool _useCreatorFields { get { return (options & Options.UseCreatorFields) == Options.UseCreatorFields; } }

        /// <summary>
        /// Bit flags meant to be combined with |; for example, IgnoreEmpties | UseDroppables has
        /// the value 5.
        /// </summary>
        [Flags]
        public enum Options {
            None = 0,
            IgnoreEmpties = 1 << 0,
            UseAllHitableItems = 1 << 1,
            UseDroppables = 1 << 2,
            UseCreatorFields = 1 << 3,
        }

        /// <summary>
        /// Clusters are appended to gemClusters, which is not cleared first. Each cell ends up in
        /// at most one cluster.
        /// </summary>
        public void Execute(List<GemCluster> gemClusters, Options _options) {
            options = _options;


            // checkedIndices is a List, so each Contains check scans every cell checked so far.
            List<int> checkedIndices = new List<int>();
            Queue<int> toBeCheckedIndices = new Queue<int>();

            for (int i = 0; i < board.count; i++) {
                if (checkedIndices.Contains(i)) {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, i);
                if (!ShouldUseItem(item, i)) {
                    checkedIndices.Add(i);
                    continue;
                }

                // A cluster is created only from a usable start cell, so every cluster has at
                // least that one member.
                GemCluster gemCluster = new GemCluster();
                toBeCheckedIndices.Enqueue(i);
                gemClusters.Add(gemCluster);

                // do BFS and go through all gems in the gemCluster
                while (toBeCheckedIndices.Count > 0) {
                    int dequeueIndex = toBeCheckedIndices.Dequeue();

                    if (checkedIndices.Contains(dequeueIndex)) {
                        // Some index might be added multiple times, so see if we have already checked the index.
                        continue;
                    }

                    // Neighbors are gathered before this cell is marked checked, and
                    // already-checked ones are left out, so amountConnections counts edges toward
                    // unvisited cells. For a chain A-B-C started at A, the counts are 1 at A, 1 at
                    // B and 0 at C, for a total of 2.
                    List<int> uncheckedNeighbors = GetUncheckedNeighbors(dequeueIndex, checkedIndices, gemCluster);

                    gemCluster.memberIndices.Add(dequeueIndex);
                    gemCluster.amountConnections += uncheckedNeighbors.Count;

                    checkedIndices.Add(dequeueIndex);

                    for (int nIndex = 0, count = uncheckedNeighbors.Count; nIndex < count; nIndex++) {
                        int newNeighbor = uncheckedNeighbors[nIndex];
                        toBeCheckedIndices.Enqueue(newNeighbor);
                    }
                }
            }
        }

        /// <summary>
        /// A cell is used when it holds an unblocked gem, or when it matches an enabled option;
        /// empty cells are included by default and are left out only with IgnoreEmpties.
        /// </summary>
        bool ShouldUseItem(Entity item, int index) {
            return  IsUnblockedGem(item, index) ||
                    (!_ignoreEmpties && IsEmpty(item, index)) ||
                    (_useAllHitableItems && (item.HasComponent(CId.Hitpoints) || item.HasComponent(CId.Wheel))) ||
                    (_useDroppables && item.HasComponent(CId.Droppable)) ||
                    (_useCreatorFields && IsCreator(item, index));
        }

        /// <summary>
        /// An item marked Empty counts as empty only if the field layer at that cell is absent or
        /// not spawning.
        /// </summary>
        bool IsEmpty(Entity item, int index) {
            bool isEmpty = item.HasComponent(CId.Empty);
            if (isEmpty) {
                Entity field = board.GetItemAt(LayerId.Fields, index);
                isEmpty &= field == null || !field.HasComponent(CId.Spawning);
            }
            return isEmpty;
        }

        /// <summary>
        /// True when the item has a color or is always swappable, and in both cases its cell must
        /// also be swappable.
        /// </summary>
        bool IsUnblockedGem(Entity item, int index) {
            bool ret = item.HasComponent(CId.ItemColor);
            ret |= item.HasComponent(CId.AlwaysSwappable);
            ret &= itemHelper.IsSwappable(index);
            return ret;
        }

        bool IsCreator(Entity item, int index) {
            Entity field = board.GetItemAt(LayerId.Fields, index);
            return field != null && field.HasComponent(CId.Creator);
        }

        /// <summary>
        /// Besides returning the usable unchecked neighbors, this adds to amountExtraConnections
        /// for each rejected neighbor: acsWeightMatchable if it has a color, otherwise
        /// acsWeightSwappable if it is swappable, and nothing else. Because this runs per visited
        /// cell, a rejected neighbor touching two members is weighted twice.
        /// </summary>
        List<int> GetUncheckedNeighbors(int index, List<int> checkedIndices, GemCluster gemCluster) {
            List<int> filteredNeighbors = new List<int>();

            IList<int> neighbors = board.GetNeighborIndices(index);
            for (int i = 0, count = neighbors.Count; i < count; i++) {
                int neighborIndex = neighbors[i];
                Entity neighborItem = board.GetItemAt(LayerId.Items, neighborIndex);
                if (ShouldUseItem(neighborItem, neighborIndex)) {
                    if (!checkedIndices.Contains(neighborIndex)) {
                        filteredNeighbors.Add(neighborIndex);
                    }
                } else if (neighborItem.HasComponent(CId.ItemColor)) {
                    gemCluster.amountExtraConnections += settings.acsWeightMatchable;
                } else if (itemHelper.IsSwappable(neighborIndex)) {
                    gemCluster.amountExtraConnections += settings.acsWeightSwappable;
                }
            }
            return filteredNeighbors;
        }
    }
}
