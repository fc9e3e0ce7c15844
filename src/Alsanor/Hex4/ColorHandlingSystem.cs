/*
 * Base class for systems that react to color-based activations. It supplies a hit on all layers at
 * an item's cell, a lookup of the activation color, and a helper that stamps one delay on the
 * non-empty items at a set of cells. A private sorter orders indices by board distance from cell
 * 0.
 */
using System;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {

    public abstract class ColorHandlingSystem : Hex4System {

        /// <summary>
        /// Pairs a board index with its distance from cell 0 for sorting.
        /// </summary>
        private class IndexDistance {
            public int index;
            public float distance;
        }

        [Inject]
        public HitAllLayersHelper hitAllLayers{get;set;}

        [Inject]
        public IBoard board {
            get;
            set;
        }

        protected void HitItem(Entity item) {
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            hitAllLayers.Execute(index, false);
        }

        protected ColorId GetColorId(Entity item) {
            // The color lives in the Activated component, so derived systems must call this before
            // removing Activated.
            return item.GetComponent<Activated>(CId.Activated).color;
        }

        /// <summary>
        /// Writes the same delay into the component type given by delayComponent, creating it if
        /// missing, on every non-empty item at each index, and returns the delay unchanged. For
        /// example, indices {3, 7} with delay 0.5 set 0.5 on each non-empty entity at cells 3 and
        /// 7.
        /// </summary>
        protected float AddAnimationDelay(List<int> affectedIndices, float delay, int delayComponent) {
            for (int i = 0, l = affectedIndices.Count; i < l; i++) {
                int currentIndex = affectedIndices[i];
                IList<Entity> items = board.GetItemsAt(currentIndex);


                for (int j = 0; j < items.Count; j++) {
                    Entity i2 = items[j];

                    // Items marked Empty are skipped, so they never receive a delay component.
                    if (!i2.HasComponent(CId.Empty)) {
                        Delay itemDelay = i2.EnsureComponent<Delay>(delayComponent);
                        itemDelay.delay = delay;
                    }
                }
            }

            return delay;



        }


        /// <summary>
        /// Sorts the list in place. It computes each index's distance from cell 0, sorts ascending
        /// and writes the indices back into the same list, which it also returns. Indices at equal
        /// distance can come out in any order, because List.Sort is not stable.
        /// </summary>
        private List<int> SortIndices(List<int> indices) {
            List<IndexDistance> indexDistances = new List<IndexDistance>();

            for (int i = 0, l = indices.Count; i < l; i++) {
                int index = indices[i];
                IndexDistance indexDistance = new IndexDistance() {
                    index = index,
                    distance = board.GetDistance(0, index)
                };
                indexDistances.Add(indexDistance);

            }

            indexDistances.Sort((a, b)=> {
                return a.distance.CompareTo(b.distance);
            }
                               );

            for (int i = 0, l = indexDistances.Count; i < l; i++) {
                IndexDistance indexDistance = indexDistances[i];
                indices[i] = indexDistance.index;
            }

            return indices;
        }
    }
}
