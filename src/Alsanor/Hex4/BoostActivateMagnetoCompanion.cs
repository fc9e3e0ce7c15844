/*
 * Pulls every same-colored item toward the tapped cell. Execute reads the tapped item's color, and
 * MoveItems lists all swappable cells of that color as sources. It then collects the same number
 * of swappable Magnetic target cells by a breadth-first search from the tapped cell, widening to
 * farther cells when the nearby cluster is too small. Cells that are both a source and a target
 * are dropped from both lists, and each remaining source moves into a target, leaving an empty
 * item behind. The command then records the move and enters the RenderMagneto phase.
 */
using strange.extensions.injector.api;
using System.Collections.Generic;
using Entitas;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
    public class BoostActivateMagnetoCompanion : BoostActivateCompanion {
        public BoostActivateMagnetoCompanion ()
        {
        }

        [Inject]
        public ISettings settings { get; set; }
        
        [Inject]
        public IEntityCache repo { get; set; }

        [Inject]
        public ICurrentMove currentMove { get; set; }
        
        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public RemoveAndScoreItemHelper removeAndScoreItem { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        public override void Execute ()
        {
            // A tap on an unswappable or colorless item does nothing.
            if (itemHelper.IsSwappable (activatedIndex)) {
                ColorId colorId = GetColorId (activatedIndex);              
                if (colorId != ColorId.None) {
                    MoveItems (colorId);
                    int acIndex = activatedIndex;
                    // The origin and the target of the current move both become the tapped cell.
                    currentMove.target = currentMove.origin = acIndex;
                    ActivatedCompanion ();
                    phases.Enter (PhaseType.RenderMagneto);                    
                }
            }
        }

        private void MoveItems(ColorId colorId) {
            IList<int> magneticIndices = CollectMagneticIndices(colorId);
            // The tapped cell is always among the sources, since it is swappable and has that
            // color, so magneticCount is at least 1.
            int magneticCount = magneticIndices.Count;

            // breadthFirst
            List<int> usableIndices = new List<int>();
            FindUsableIndices(magneticCount, activatedIndex, usableIndices);

            if(usableIndices.Count < magneticCount) {
                // When the first search falls short, more searches start from farther magnetic
                // cells in the order returned. This continues until enough targets are found or
                // the candidates run out.
                Queue<int> overflowNeighbors = GetOverflowNeighbors(magneticCount, activatedIndex, usableIndices);
                while(usableIndices.Count < magneticCount && overflowNeighbors.Count > 0) {
                   FindUsableIndices(magneticCount, overflowNeighbors.Dequeue(), usableIndices);
                }
            }

            // Cells in both lists already hold an item of that color in a target spot, so they
            // need no move. Both lists lose the same cells, and usable was capped at
            // magneticCount, so usable never outnumbers the sources below.
            RemoveUsableMagnetics(usableIndices, magneticIndices);

            // Sources pair with targets by position, so the lowest-index remaining source goes to
            // the first target found. Example: with 4 red cells, the search yields [tapped, a, b,
            // c]; if the tapped cell and b are red, 2 red sources remain and move into a and c.
            for(int i=0; i<usableIndices.Count; i++) {
                  MoveMagneticItem(magneticIndices[i], usableIndices[i]);
            }
        }

       /// <summary>
       /// Walks backwards so that removing from usableIndices does not skip the next entry.
       /// </summary>
       private void RemoveUsableMagnetics(IList<int> usableIndices, IList<int> magneticIndices)
       {
            for(int i=usableIndices.Count-1; i >= 0; i--) {
                int cur = usableIndices[i];
                if(magneticIndices.Contains(cur)) {
                    magneticIndices.Remove(cur);
                    usableIndices.Remove(cur);
                }
            }
        }

        private void FindUsableIndices(int maxCount, int startIndex, IList<int> usableIndices)
        {
             // The start cell is added unless already listed; the tapped cell and the overflow
             // cells already pass the swappable and magnetic test.
             if(!usableIndices.Contains(startIndex)) {
                 usableIndices.Add(startIndex);
             }

             Queue<int> queue = new Queue<int>();
             queue.Enqueue(startIndex);

             // A cell is enqueued only after it is added, and the Contains test stops it from
             // being added twice, so no cell is expanded twice. The search ends as soon as
             // maxCount cells are listed.
             while(queue.Count > 0 && usableIndices.Count < maxCount) {

                  int index = queue.Dequeue();
                  IList<int> neighborIndices = board.GetNeighborIndices(index);
                  foreach(int nIndex in neighborIndices) {
                    if(itemHelper.IsSwappable(nIndex) && IsMagnetic(nIndex) && !usableIndices.Contains(nIndex)) {
                        usableIndices.Add(nIndex);
                        // Stops before enqueueing once the cap is reached, and the while condition
                        // then ends the search.
                        if(usableIndices.Count == maxCount) {
                            break;
                        }
                        queue.Enqueue(nIndex);
                    }
                  }
             }
        }

        /// <summary>
        /// Collects up to amount swappable Magnetic cells not yet used, walking in order through
        /// each index group that GetNeighborIndicesInRadius returns for an unlimited radius.
        /// </summary>
        private Queue<int> GetOverflowNeighbors(int amount, int startIndex, IList<int> usableIndices)
        {
            Queue<int> overflowNeighbors = new Queue<int> ();
            IList<IList<int>> neighbors = board.GetNeighborIndicesInRadius(startIndex, int.MaxValue);

            for(int i=0; i<neighbors.Count; i++)
            {
                IList<int> outerCircle = neighbors[i];
                for(int j=0; j<outerCircle.Count; j++)
                {
                    int checkIndex = outerCircle[j];
                    if(itemHelper.IsSwappable(checkIndex) && IsMagnetic(checkIndex) && !usableIndices.Contains(checkIndex))
                    {
                        overflowNeighbors.Enqueue(checkIndex);
                        // Returns early as soon as amount candidates are queued.
                        if(overflowNeighbors.Count >= amount)
                        {
                            return overflowNeighbors;
                        }
                    }
                }
            }
            return overflowNeighbors;
        }

        /// <summary>
        /// The target's item is removed and scored first, with its view removed and nothing
        /// spawned, so the cell is free for the incoming item. The source cell is then filled with
        /// a new empty item.
        /// </summary>
        private void MoveMagneticItem(int magneticIndex, int neighborIndex)
        {
            Entity neighborItem = board.GetItemAt (LayerId.Items, neighborIndex);
            removeAndScoreItem.Execute(neighborItem, new RemoveAndScoreItemHelper.Options() {
                removeView = true, 
                spawnItem = false,
            });
            
            Entity item = board.GetItemAt(LayerId.Items, magneticIndex);
            moveItemTo.Dispatch(item, neighborIndex, settings.magnetoCompanionAnimationDuration, false);
            
            Entity emptyItem = repo.CreateEntity ();
            itemFactory.InitEmptyItem (emptyItem, magneticIndex, LayerId.Items);
            board.SetItemAt (LayerId.Items, emptyItem, magneticIndex, false);
        }

        /// <summary>
        /// Scans every board index from 0 upward, so the list is in ascending index order, which
        /// sets the pairing order in MoveItems.
        /// </summary>
        private IList<int> CollectMagneticIndices(ColorId colorId) {
            List<int> magneticIndices = new List<int>();
            for (int i = 0; i < board.count; i++) {
               if (itemHelper.IsSwappable (i) && GetColorId (i) == colorId) {
                    magneticIndices.Add(i);
               }
            }
            return magneticIndices;
        }

        private bool IsMagnetic (int index)
        {
            Entity item = board.GetItemAt (LayerId.Items, index);
            return item.HasComponent (CId.Magnetic);
        }

        /// <summary>
        /// Returns ColorId.None for items without ItemColor, which Execute treats as having no
        /// color.
        /// </summary>
        private ColorId GetColorId (int index) {
            Entity item = board.GetItemAt (LayerId.Items, index);
            ItemColor comp = item.GetComponent<ItemColor> (CId.ItemColor);
            return comp != null ? comp.id : ColorId.None;
        }
    }   
}
