/*
 * Works out the entry direction of pipe pieces on the Fields layer, and queues an Update view
 * event with both directions for each piece it settles. A type 1 piece walks the chain forward
 * through each toDirection until it reaches a type 3 piece or a cell with no pipe. Type 2 and type
 * 3 pieces take their entry direction from a neighbouring pipe that points at them.
 * AddInitViewEvent removes the UpdatePipe marker, so a settled piece leaves this system's match.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class UpdatePipeDataSystem : Hex4System
    {
        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IColors colors { get; set; }

        // Board
        [Inject]
        public IBoard board { get; set; }
        
        protected override int[] GetTypeIds()
        {
            return new int[] { CId.UpdatePipe };
        }

        /// <summary>
        /// Finds the upstream piece: the first neighbouring field whose pipe's exit cell is index.
        /// Returns -1 when no neighbour feeds into it.
        /// </summary>
        int GetPrePipeIndex(int index)
        {
            Entity fieldItem = null;
            IList<int> neighbors = board.GetNeighborIndices(index);
            for (int i=0; i<neighbors.Count; ++i)
            {
                fieldItem = board.GetItemAt(LayerId.Fields, neighbors[i]);
                if (fieldItem.HasComponent(CId.Pipe))
                {
                    PipeType pipe = fieldItem.GetComponent<PipeType>(CId.Pipe);
                    int toendNeightbor = board.GetNeighborIndex(pipe.index, pipe.toDirection);
                    if (toendNeightbor == index)
                    {
                        return neighbors[i];
                    }
                }
            }
            return -1;
        }

        protected override void Process(Entity item)
        {
            var pipeData = item.GetComponent<PipeType>(CId.Pipe);
            int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
            // Type 1 starts a chain. Its own entry direction is not set here.
            if (pipeData.pipeType == 1)
            {
                List<int> indexlist = new List<int>();
                indexlist.Add(index);
                int next = board.GetNeighborIndex(index, pipeData.toDirection);

                AddInitViewEvent(item);

                Entity next_field = null;
                PipeType next_pipe = null;
                int nIndex = next;
                // Caps the number of steps, so a chain that loops back on itself cannot run
                // forever. Reaching the cap logs the index and stops.
                int max = 1000;
                int t = 0;
                // A next index of 0 or less ends the walk.
                while (nIndex > 0)
                {
                    ++t;

                    if (t >= max)
                    {
                        Debug.Log("Pipe Error index = " + nIndex);
                        break;
                    }
                    next_field = board.GetItemAt(LayerId.Fields, nIndex);
                    next_pipe = next_field.GetComponent<PipeType>(CId.Pipe);
                    if (next_pipe == null)
                    {
                        break;
                    }
                    int prev = indexlist[indexlist.Count - 1];
                    next = board.GetNeighborIndex(nIndex, next_pipe.toDirection);
                    // The entry direction points back to the previous cell on the walk.
                    next_pipe.fromDirection = board.GetDirection(next_pipe.index, prev);
                    indexlist.Add(nIndex);

                    AddInitViewEvent(next_field);

                    // A type 3 piece ends the chain after it has been updated.
                    if (next_pipe.pipeType == 3)
                    {
                        nIndex = -1;//Stop loop
                    }
                    else
                    {
                        nIndex = next;
                    }
                }
            }
            else if (pipeData.pipeType == 3)
            {
                // A piece whose two directions are both already set is left unchanged.
                if (pipeData.fromDirection >= 0 && pipeData.toDirection >= 0)
                {
                    return;
                }
                List<int> indexlist = new List<int>();
                indexlist.Add(index);
                int preIndex = GetPrePipeIndex(index);
                int dir = board.GetDirection(index, preIndex);
                pipeData.fromDirection = dir;

                AddInitViewEvent(item);
            }
            else if (pipeData.pipeType == 2)
            {
                if (pipeData.fromDirection >= 0 && pipeData.toDirection >= 0)
                {
                    return;
                }
                // Settles itself from its upstream piece, then points the downstream piece's entry
                // direction back here. Events are queued only for pieces that still carry
                // UpdatePipe and have both directions known.
                int next = board.GetNeighborIndex(index, pipeData.toDirection);
                int preIndex = GetPrePipeIndex(index);
                if (preIndex >= 0)
                {
                    pipeData.fromDirection = board.GetDirection(index, preIndex);
                }
                // The UpdatePipe check keeps a piece that was already settled earlier in the same
                // pass from getting a second event.
                if (pipeData.fromDirection >= 0 && pipeData.toDirection >= 0 && item.HasComponent(CId.UpdatePipe))
                {
                    AddInitViewEvent(item);
                }

                Entity next_field = board.GetItemAt(LayerId.Fields, next);
                PipeType next_pipe = next_field.GetComponent<PipeType>(CId.Pipe);
                if (next_pipe == null)
                {
                    return;
                }

                next_pipe.fromDirection = board.GetDirection(next, index);

                if (next_pipe.fromDirection >= 0 && next_pipe.toDirection >= 0 && next_field.HasComponent(CId.UpdatePipe))
                {
                    AddInitViewEvent(next_field);
                }
            }
        }

        /// <summary>
        /// Removing UpdatePipe takes the piece out of this system's match.
        /// </summary>
        private void AddInitViewEvent(Entity fieldItem)
        {
            fieldItem.RemoveComponent(CId.UpdatePipe);
            var pipeData = fieldItem.GetComponent<PipeType>(CId.Pipe);
            ItemEvents events = fieldItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event e = new ItemEvents.Event() { id = ItemEventId.Update };
            e.options["fromeDir"] = pipeData.fromDirection;
            e.options["toDir"] = pipeData.toDirection;
            events.events.Add(e);
        }
    }
}
