/*
 * Refills the board by repeatedly moving items into empty cells and recording each move as timed
 * steps on the items' MovePath components. Execute first works out which cells can be fed from
 * spawning fields, then runs numbered steps. In each step LoopOverItems repeats a portal-beaming
 * pass and a falling pass until a pass moves nothing new, and every item that did not move gets a
 * waiting step. All moves go through MoveItems, which swaps board positions with an empty entity,
 * appends path steps timed by _step, applies converter covers and records the mover in _movedItems
 * so later passes in the same step skip it. If anything moved, the game enters the refilled-colors
 * phase; otherwise a pending color sweep or a combo search runs.
 */
using Entitas;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class HandleRefillingHelper
    {
       /// <summary>
       /// Maps a portal exit cell to its paired cell on the Covers layer when beaming items.
       /// </summary>
       [Inject]
       public IConnections connections { get; set; }

       /// <summary>
       /// Visits cells from the highest index down and gives each cell holding a PortalExit the
       /// chance to beam one item.
       /// </summary>
       private void ProcessBeaming()
       {
         for (int index = board.count - 1; index >= 0; --index)
         {
            if (HasComponentAt(index, CId.PortalExit))
            {
               CheckPortalExitAt(index);
            }
         }
       }

       /// <summary>
       /// Fills the empty cell directly south of a portal exit with the item just north of the cell
       /// that the Covers connection maps the exit to. Nothing happens when the cell below the exit
       /// is occupied, or when the source is empty, not movable or already moved in this step.
       /// </summary>
       private void CheckPortalExitAt(int exitIndex)
       {
         int targetIndex = board.GetNeighborIndex(exitIndex, BoardNeighbors.SOUTH);
         var target = board.GetItemAt(LayerId.Items, targetIndex);
         if (target.HasComponent(CId.Empty))
         {
            int portalDestinationIndex = connections.GetConnection(LayerId.Covers, exitIndex);
            int sourceIndex = board.GetNeighborIndex(portalDestinationIndex, BoardNeighbors.NORTH);
            var source = board.GetItemAt(LayerId.Items, sourceIndex);

            bool bSourceNotEmpty = !source.HasComponent(CId.Empty);
            bool bSourceIsMovable = bSourceNotEmpty && IsMovable(sourceIndex) && !_movedItems.Contains(source);

            if(bSourceIsMovable)
            {
               // The BEAM direction makes AddStep insert a jump to the exit cell before the final
               // one-cell fall.
               MoveItems(target, source, BoardNeighbors.BEAM);
            }
         }
       }

       [Inject]
       public ISettings settings { get; set; }

       [Inject]
       public IBoard board { get; set; }

       [Inject]
       public IGamePhases phases { get; set; }

       [Inject]
       public IColorSweeps colorSweeps { get; set; }

       [Inject]
       public CleanUpLeakedSignal cleanUPLeakedSignal { get; set; }

       [Inject]
       public StartNextSweepHelper startNextSweep { get; set; }

       [Inject]
       public SweepNextColorHelper sweepNextColor { get; set; }

       [Inject]
       public FindAndDissolveCombosHelper findAndDissolveCombos { get; set; }

       [Inject]
       public RefillGemHelper refilleGemHelper { get; set; }

       [Inject]
       public AdjustColorSpawningPercentagesHelper adjustColorSpawningPercentages { get; set; }

       [Inject]
       public IUser user { get; set; }

       [Inject]
       public IItemFactory factory { get; set; }

       private float currentTimeStamp
       {
         get {
            // Start of the current step on the path timeline: _step × moveDuration × 0.7. With
            // moveDuration 0.2 and _step 2 this gives 0.28, and nextTimeStamp gives 0.42, the end
            // of the same step.
            return _step * settings.moveDuration * GetMoveFactorByLevel();
         }
       }

       private float nextTimeStamp
       {
         get {
            return (_step + 1) * settings.moveDuration * GetMoveFactorByLevel();          
         }
       }

       private void InitIsReachable()
       {
           // The array is allocated on the first call only and cleared on every call, then flooded
           // from each Spawning field; a cell left false cannot be fed from above, which
           // CanTakeItemsFromSides uses to allow side refills.
           if (isReachable == null)
           {
            isReachable = new bool[board.count];
           }

           for (var i = 0; i < isReachable.Length; i++)
           {
               isReachable[i] = false;
           }

           foreach (var index in board.allIndices)
           {
              var field = board.GetItemAt(LayerId.Fields, index);
              if(field.HasComponent(CId.Spawning))
              {
                 isReachable[index] = true;
                 MarkReachableFields(index, BoardNeighbors.SOUTH);
              }
           }
       }

       /// <summary>
       /// One recursive flood step. It stops at a missing neighbour (-1), at a cell already marked,
       /// so each cell is expanded once, and at a blocking cell.
       /// </summary>
       private void MarkReachableFields(int prevIndex, int direction)
       {
          int index = board.GetNeighborIndex(prevIndex, direction);
          if(index == -1 || isReachable[index] || IsBlocking(index)) return;

          // A portal entrance counts as reached only when entered straight from above; then its
          // exit is marked too and the flood continues south of the exit. Reaching it diagonally
          // leaves it unmarked, so a later straight descent can still mark it.
          if(board.GetItemAt(LayerId.Covers, index).HasComponent(CId.PortalEntrance))
          {
            if(direction == BoardNeighbors.SOUTH)
            {
               isReachable[index] = true;
               int exitIndex = FindPortalExitIndex(index);
               isReachable[exitIndex] = true;
               MarkReachableFields(exitIndex, BoardNeighbors.SOUTH);
            }
          } else if(board.GetItemAt(LayerId.Items, index).HasComponent(CId.Window))
          {
            if(direction == BoardNeighbors.SOUTH)
            {
               isReachable[index] = true;
               MarkReachableFields(index, BoardNeighbors.SOUTH);
            }
          } else
          {
            // An ordinary cell spreads the flood to its south-west, south and south-east
            // neighbours.
            isReachable[index] = true;
            MarkReachableFields(index, BoardNeighbors.SOUTH_WEST);
            MarkReachableFields(index, BoardNeighbors.SOUTH);
            MarkReachableFields(index, BoardNeighbors.SOUTH_EAST);
          }
       }

       /// <summary>
       /// Scans every cell for a PortalExit cover with the same connection id and returns the first
       /// match. Returns -1 when the entrance cover has no Connection or no exit matches.
       /// </summary>
       private int FindPortalExitIndex(int index)
       {
          var cover = board.GetItemAt(LayerId.Covers, index);
          var connection = cover.GetComponent<Connection>(CId.Connection);
          if(connection != null)
          {
             string connectionId = connection.id;
             foreach(var i in board.allIndices)
             {
                var destCover = board.GetItemAt(LayerId.Covers, i);
                if(destCover.HasComponent(CId.PortalExit))
                {
                   var destConnection = destCover.GetComponent<Connection>(CId.Connection);
                   if(destConnection != null && destConnection.id == connectionId)
                      return i;
                }
             }
          }
          return -1;
       }

       /// <summary>
       /// Number of moves started from each column during the current step, used by AddStep to
       /// stagger start delays; reset at the start of every step.
       /// </summary>
       private int[] fallingItemsCountInColumn;
       /// <summary>
       /// Per cell, the posssibleFallingDirections index that last filled it. The next fill starts
       /// at the following index, so the directions rotate; kept across Execute calls.
       /// </summary>
       private int[] lastUsedDirectionIndexForIndex;
       private bool[] isReachable;

       /// <summary>
       /// Allocated anew on each Execute, sized to the board width.
       /// </summary>
       private void InitFallingItemsCount()
       {
         fallingItemsCountInColumn = new int[board.width];
       }

       private void ResetFallingItemsCount()
       {
         for(int i = 0; i < fallingItemsCountInColumn.Length; ++i)
         {
            fallingItemsCountInColumn[i] = 0;
         }
       }

       private void ResetLastUsedDirection()
       {
          // One slot per cell, all starting at 0 (north-west), so the first rotation for every
          // cell starts at north.
          lastUsedDirectionIndexForIndex = new int[board.count];
         for(int i = 0; i < lastUsedDirectionIndexForIndex.Length; ++i)
         {
            lastUsedDirectionIndexForIndex[i] = 0;
         }
       }

       /// <summary>
       /// Index 0 = north-west, 1 = north, 2 = north-east; ignoreList and
       /// lastUsedDirectionIndexForIndex hold these indices, not direction values.
       /// </summary>
       private int[] posssibleFallingDirections = { BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH, BoardNeighbors.NORTH_EAST };
       private int[] needsBlockerAtLockup = { BoardNeighbors.SOUTH_WEST, BoardNeighbors.NONE, BoardNeighbors.SOUTH_EAST };
       /// <summary>
       /// Scratch list of direction indices to skip, rebuilt for each empty cell.
       /// </summary>
       private List<int> ignoreList = new List<int>();
       /// <summary>
       /// Caps both the per-step pass loop and the step loop.
       /// </summary>
       private const int MAX_ITERATIONS = 8192;
       /// <summary>
       /// Fraction of one scaled move duration added per earlier mover in the column, see AddStep.
       /// </summary>
       private const float DELAY_FACTOR = 0.3f;

       /// <summary>
       /// Entities moved in the current step; every pass checks it before taking an item, and
       /// Execute clears it at the start of each step.
       /// </summary>
       private HashSet<Entity> _movedItems = new HashSet<Entity>();
       private IDictionary<string, float> _durations = new Dictionary<string, float>();
       private int _step;

       private void ProcessFalling()
       {
         // Even steps scan from the bottom right and odd steps from the bottom left, alternating
         // which side gets filled first.
         var indices = _step % 2 == 0 ? board.allIndicesByScreenPositionBottomRightToTop : board.allIndicesByScreenPositionBottomLeftToTop;
         foreach (int index in indices)
         {
            HandleItemsAt(index);
         }
       }

       /// <summary>
       /// For an empty, non-blocking cell, decides which of its three upper neighbours may fill it
       /// and tries them in rotating order until one TryToMove succeeds.
       /// </summary>
       private void HandleItemsAt(int index)
       {
        var item = board.GetItemAt(LayerId.Items, index);

        if (item.HasComponent(CId.Empty) && !IsBlocking(index))
        {
            int i = 1;
            ignoreList.Clear();
            bool success = false;

            // True when a north neighbour exists but cannot be fed from a spawner, which allows
            // taking items from the diagonals.
            bool candidatesOnEdge = CanTakeItemsFromSides(index);
            bool blocked = IsBlockingOrEdgeOfBoard(board.GetNeighborIndex(index, BoardNeighbors.SOUTH));

            // A blocked or off-board south-west cell excludes north-east (index 2); a blocked
            // south-east cell excludes north-west (index 0).
            if (IsBlockingOrEdgeOfBoard(board.GetNeighborIndex(index, BoardNeighbors.SOUTH_WEST)))
            {
                ignoreList.Add(2);
            }

            if (IsBlockingOrEdgeOfBoard(board.GetNeighborIndex(index, BoardNeighbors.SOUTH_EAST)))
            {
                ignoreList.Add(0);
            }

            switch (ignoreList.Count)
            {
                case 0:
                    // With neither side blocked and no side refill allowed, only north is tried;
                    // otherwise the rotation continues from the last used direction.
                    if (!candidatesOnEdge)
                    {
                        i = 1;
                        ignoreList.Add(2);
                        ignoreList.Add(0);
                    }
                    else
                    {
                        i = lastUsedDirectionIndexForIndex[index] + 1;
                    }
                    break;
                case 1:
                    i = lastUsedDirectionIndexForIndex[index] + 1;
                    // With exactly one side blocked and side refills allowed, the search starts at
                    // the diagonal that was not excluded and all three directions are allowed. For
                    // example, with north-west excluded, i becomes 2 and the order is north-east,
                    // north-west, north.
                    if (candidatesOnEdge)
                    {
                        i = ignoreList[0] == 0 ? 2 : 0;
                        ignoreList.Clear();
                    }
                    break;
                case 2:
                    // Both sides blocked: all three directions are allowed and the rotation
                    // decides the order.
                    ignoreList.Clear();
                    i = lastUsedDirectionIndexForIndex[index] + 1;
                    break;
            }

            // Without side refills, a diagonal whose lower cell on the same side (south-west for
            // north-west, south-east for north-east) is glued, or whose index is 0 or below, is
            // excluded.
            if (!candidatesOnEdge)
            {
                int leftIndex = board.GetNeighborIndex(index, BoardNeighbors.SOUTH_WEST);
                int rightIndex = board.GetNeighborIndex(index, BoardNeighbors.SOUTH_EAST);

                bool glue1 = leftIndex <= 0 || HasComponentAt(leftIndex, CId.Glue);
                bool glue3 = rightIndex <= 0 || HasComponentAt(rightIndex, CId.Glue);

                if (glue1)
                    ignoreList.Add(0);
                if (glue3)
                    ignoreList.Add(2);
            }

            // A droppable item reachable straight above forces north only; failing that, a stuck
            // droppable at north-east forces north-east only, and one at north-west forces
            // north-west only.
            if (HasDropableInNorthDirection(index))
            {
                ignoreList.Add(0);

                if (ignoreList.Contains(1))
                    ignoreList.Remove(1);

                ignoreList.Add(2);
            }
            else if (HasDropableInNorthEast(index))
            {
                ignoreList.Add(0);
                ignoreList.Add(1);

                if (ignoreList.Contains(2))
                    ignoreList.Remove(2);
            }
            else if (HasDropableInNorthWest(index))
            {
                if (ignoreList.Contains(0))
                    ignoreList.Remove(0);

                ignoreList.Add(1);
                ignoreList.Add(2);
            }

            // Tries up to three directions starting at i, wrapping modulo 3. For i = 3 (last used
            // 2) the order is 0, 1, 2; for i = 1 it is 1, 2, 0.
            for (int j = 0; !success && j < 3; ++j)
            {
                int t = (i + posssibleFallingDirections.Length + j) % posssibleFallingDirections.Length;
                int dir = posssibleFallingDirections[t];
                int neighborIndex = board.GetNeighborIndex(index, dir);

                // A neighbour cell holding both Exit and Slipping components is never used as a
                // source.
                if (ignoreList.Contains(t) || (neighborIndex > 0 && HasComponentAt(neighborIndex, CId.Exit) && HasComponentAt(neighborIndex, CId.Slipping)))
                {
                    continue;
                }

                success = TryToMove(index, item, dir, t);
            }
          }
       }

       /// <summary>
       /// True only when the north-west neighbour holds a Droppable item, is not blocking, and the
       /// cell below that neighbour is off-board or blocking, so the droppable cannot fall straight
       /// down. A null neighbour item gives false.
       /// </summary>
       private bool HasDropableInNorthWest(int index)
       {
           int neighborIndex = board.GetNeighborIndex(index, BoardNeighbors.NORTH_WEST);

           Entity neighbor = board.GetItemAt(LayerId.Items, neighborIndex);
           if(neighbor == null) return false;

           if (neighbor.HasComponent(CId.Droppable))
           {
               if (IsBlocking(neighborIndex))
               {
                   return false;
               }

               int belowNeighborIndex = board.GetNeighborIndex(neighborIndex, BoardNeighbors.SOUTH);
               if (belowNeighborIndex >= 0 && !IsBlocking(belowNeighborIndex))
               {
                   return false;          // some other item below
               }

               return true;
           }
           else
           {
               return false;
           }
        }

        /// <summary>
        /// Same test as HasDropableInNorthWest, for the north-east neighbour.
        /// </summary>
        private bool HasDropableInNorthEast(int index)
        {
          int neighborIndex = board.GetNeighborIndex(index, BoardNeighbors.NORTH_EAST);
          Entity neighbor = board.GetItemAt(LayerId.Items, neighborIndex);

          if(neighbor == null) return false;

          if (neighbor.HasComponent(CId.Droppable))
          {
            if (IsBlocking(neighborIndex))
            {
                return false;
            }

            int belowNeighborIndex = board.GetNeighborIndex(neighborIndex, BoardNeighbors.SOUTH);
            if (belowNeighborIndex >= 0 && !IsBlocking(belowNeighborIndex))
            {
                return false;          // some other item below
            }

            return true;
          } else
            return false;
        }

        /// <summary>
        /// Walks north over empty cells and returns true if the first non-empty cell holds a
        /// Droppable item. It returns false at a blocking cell, at any other item, at a null item
        /// or at the top edge; blocking is checked first, so a blocked droppable does not count.
        /// </summary>
        private bool HasDropableInNorthDirection(int index)
        {
            int neighborIndex;

            for (neighborIndex = board.GetNeighborIndex(index, BoardNeighbors.NORTH);
                 neighborIndex != -1;
                 neighborIndex = board.GetNeighborIndex(neighborIndex, BoardNeighbors.NORTH))
            {
              var neighbor = board.GetItemAt(LayerId.Items, neighborIndex);
              if(neighbor == null) return false;

              if (IsBlocking(neighborIndex))
              {
                return false;
              }

              if (neighbor.HasComponent(CId.Droppable))
              {
                  return true;
              }

              if (neighbor.HasComponent(CId.Empty))
              {
                  continue;
              }

              return false;
            }

            return false;
        }

        private bool CanTakeItemsFromSides(int index)
        {
            int northIndex = board.GetNeighborIndex(index, BoardNeighbors.NORTH);
            // True only when a north neighbour exists and isReachable marks it as not fed by any
            // spawner.
            return northIndex != -1 && isReachable[northIndex] == false;
        }

        /// <summary>
        /// Moves item index &lt;-> neighbor
        /// </summary>
        /// <returns>true if move done, false if no empty item</returns>
        private bool TryToMove(int index, Entity item, int dir, int dirIndex)
        {
           // dirIndex is stored only on success, so the rotation moves past a direction only once
           // it has actually filled this cell.
           int neighborIndex = board.GetNeighborIndex(index, dir);
           if (neighborIndex > -1)
           {
              Entity neighbor = board.GetItemAt(LayerId.Items, neighborIndex);

              // A neighbour that already moved in this step cannot be taken again.
              if (!_movedItems.Contains(neighbor))
              {
                // skip over windows
                while (dir == BoardNeighbors.NORTH && HasComponentAt(neighborIndex, CId.Window))
                {
                  // When pulling from the north, windows are passed upward so the item above them
                  // falls through; running off the top returns false.
                  neighborIndex = board.GetNeighborIndex(neighborIndex, dir);
                  if (neighborIndex < 0) return false;
                  neighbor = board.GetItemAt(LayerId.Items, neighborIndex);
                }
                // Checked again because the entity found past the windows can differ from the
                // first neighbour.
                if (_movedItems.Contains(neighbor)) return false;

                // A spawning cell above: the refill helper runs on that entity, the cleanup signal
                // is dispatched for it, and it then moves down into the empty cell. The profiler
                // samples only bracket timing.
                if (dir == BoardNeighbors.NORTH && HasComponentAt(neighborIndex, CId.Spawning))
                {
                  GlobalUtility.BeginProfilerSample("refilleGemHelper");
                  this.refilleGemHelper.Execute(neighbor);
                  GlobalUtility.EndProfilerSample("refilleGemHelper");

                  GlobalUtility.BeginProfilerSample("refillGem.Dispatch(neighbor);");
                  this.cleanUPLeakedSignal.Dispatch(neighbor);
                  GlobalUtility.EndProfilerSample("refillGem.Dispatch(neighbor);");

                  GlobalUtility.BeginProfilerSample("MoveItems");
                  MoveItems(item, neighbor, BoardNeighbors.SOUTH);
                  lastUsedDirectionIndexForIndex[index] = dirIndex;

                  GlobalUtility.EndProfilerSample("MoveItems");
                  return true;
                }
                else if (IsMovable(neighborIndex))
                {
                  // Any other source must be movable; it travels opposite to where it sits, so an
                  // item taken from north-west moves south-east.
                  MoveItems(item, neighbor, BoardNeighbors.OPPOSITE_OF(dir));
                  lastUsedDirectionIndexForIndex[index] = dirIndex;
                  return true;
                }
              }
            }

            return false;
        }

        private bool IsCreator(int index)
        {
            Entity field = board.GetItemAt(LayerId.Fields, index);
            // True when the Fields-layer entity of the cell has a Creator component.
            return field.HasComponent(CId.Creator);
        }

        private void HandleNeighborAt(Entity item, int index)
        {
          // Fills the cell first by a slippery diagonal swap; otherwise from the north, where a
          // spawning cell is refilled and moved down, a window makes the search recurse from the
          // window's index, and a movable item moves down. An empty or already moved north item
          // leaves the cell unfilled.
          bool swapped = SwappingWithSlippery(index);

          if (!swapped)
          {
            int neighborIndex = board.GetNeighborIndex(index, BoardNeighbors.NORTH);

            if (neighborIndex >= 0)
            {
                Entity neighbor = board.GetItemAt(LayerId.Items, neighborIndex);
              
                if (_movedItems.Contains(neighbor))
                {
                  return;
                }

                if (HasComponentAt(neighborIndex, CId.Spawning))
                {
                  GlobalUtility.BeginProfilerSample("refilleGemHelper");
                  this.refilleGemHelper.Execute(neighbor);
                  GlobalUtility.EndProfilerSample("refilleGemHelper");
                  this.cleanUPLeakedSignal.Dispatch(neighbor);
                  MoveItems(item, neighbor, BoardNeighbors.SOUTH);
                }
                else if (!neighbor.HasComponent(CId.Empty))
                {
                  if (neighbor.HasComponent(CId.Window))
                  {
                    HandleNeighborAt(item, neighborIndex);
                  }
                  else if (IsMovable(neighborIndex))
                  {
                    MoveItems(item, neighbor, BoardNeighbors.SOUTH);
                  }
                }
              }
            }
        }

        private bool SwappingWithSlippery(int index)
        {
           // Cells on Creator fields never take a slippery swap.
           if(IsCreator(index)) return false;
          
           var directionCount = _directions.Count;
           for (int i = 0; i < directionCount; ++i)
           {
              // (i + _step) % 2 tries north-west first on even steps and north-east first on odd
              // ones.
              int direction = _directions[(i + _step) % 2];
              int neighborIndex = board.GetNeighborIndex(index, direction);

              if (neighborIndex < 0)
              {
                 continue;
              }

              Entity neighbor = board.GetItemAt(LayerId.Items, neighborIndex);
              if (_movedItems.Contains(neighbor))
              {
                continue;
              }

              // Swaps with the first neighbour that is Slipping, is not a droppable on an exit,
              // and has an off-board or Slippery cell below it.
              if (neighbor.HasComponent(CId.Slipping) && !IsDroppableOnExit(neighborIndex))
              {
                int belowNeighborIndex = board.GetNeighborIndex(neighborIndex, BoardNeighbors.SOUTH);
                if (belowNeighborIndex == -1 || HasComponentAt(belowNeighborIndex, CId.Slippery))
                {
                  Entity item = board.GetItemAt(LayerId.Items, index);
                  MoveItems(item, neighbor, BoardNeighbors.OPPOSITE_OF(direction));
                  return true;
                }
              }
            }

            return false;
        }

        private void RemoveView(Entity item)
        {
            // Hands the DelayDestroy delay (the component is added when absent) to the view's
            // Remove, then clears the reference so a second call does nothing.
            if (item.HasComponent(CId.ViewComponent))
            {
                var vc = item.GetComponent<ViewComponent>(CId.ViewComponent);
                if (vc.view != null)
                {
                    vc.view.Remove(item.EnsureComponent<Delay>(CId.DelayDestroy).delay);
                    vc.view = null;
                }
            }
        }

        private int FindPortalEntranceFor(string connectionId)
        {
            // Returns the first cell whose cover is a PortalEntrance with the given connection id,
            // or -1.
            for (int i = 0; i < board.count; ++i)
            {
              var src = board.GetItemAt(LayerId.Covers, i);
              if (src.HasComponent(CId.PortalEntrance))
              {
                  Connection conn = src.GetComponent<Connection>(CId.Connection);
                  if (conn.id == connectionId) return i;
              }
            }

            return -1;
        }

       private enum TrickleState { NONE, LookForBlocker, LookForTrickling }

       /// <summary>
       /// Column by column, looks for the first non-blocking cell after a blocking one, scanning
       /// gridY upward. An empty non-creator cell there tries a diagonal fill; any other non-window
       /// item ends the search until the next blocker, and windows are passed over. Odd steps scan
       /// columns left to right, even steps right to left.
       /// </summary>
       private void ProcessTrickling()
       {
          int offset = _step % 2;

          int width = board.width;
          int height = board.height;

          for (int x = 0; x < width; x++)
          {
              int gridX = (offset > 0) ? x : width - 1 - x;
              var state = TrickleState.LookForBlocker;

              for (int gridY = 0; gridY < height; gridY++)
              {
                  int index = board.GetIndex(gridX, gridY);
                  bool blocking = IsBlocking(index);

                  switch (state)
                  {
                  case TrickleState.LookForBlocker:
                     if(blocking){ state = TrickleState.LookForTrickling; }
                     break;
                  case TrickleState.LookForTrickling:
                     var item = board.GetItemAt(LayerId.Items, index);
                     if (!blocking)
                     {
                        if(item.HasComponent(CId.Empty) && !IsCreator(index))
                        {
                           // A failed trickle keeps the state at LookForTrickling, so the next
                           // empty cell in the column can still try.
                           if(CheckTricklingNeighbors(index)) state = TrickleState.LookForBlocker;
                        }
                        else if (!item.HasComponent(CId.Window))
                        {
                           state = TrickleState.LookForBlocker;
                        }
                     }
                     break;
                  }
              }
          }
       }

       /// <summary>
       /// Tries north-west and north-east in the order set by step parity and moves the first
       /// neighbour that CanTrickle diagonally into the empty cell.
       /// </summary>
       private bool CheckTricklingNeighbors(int emptyIndex)
       {
           int directionCount = _directions.Count;
           for (int i = 0; i < directionCount; ++i)
           {
               int direction = _directions[(i + _step) % 2];
               int neighborIndex = board.GetNeighborIndex(emptyIndex, direction);

               if (neighborIndex >= 0 && CanTrickle(neighborIndex))
               {
                   var item = board.GetItemAt(LayerId.Items, emptyIndex);
                   var neighbor = board.GetItemAt(LayerId.Items, neighborIndex);
                   MoveItems(item, neighbor, BoardNeighbors.OPPOSITE_OF(direction));
                   return true;
               }
           }
           return false;
       }

       private bool CanTrickle(int index)
       {
         // Only items not yet moved in this step, not droppables on an exit, and movable by
         // IsMovable can trickle.
         var item = board.GetItemAt(LayerId.Items, index);
         if (_movedItems.Contains(item))
         {
           return false;
         }

         if (IsDroppableOnExit(index))
         {
           return false;
         }

         return IsMovable(index);
       }

       public void Execute()
       {
          bool madeMove = false;
          // _step restarts at 0, so every refill's path timestamps start at zero.
          _step = 0;

          _durations.Clear();

          int loopOverItemsCount = 0;

          InitFallingItemsCount();
          // Allocated only the first time, so the fill rotation carries over between refills.
          if(lastUsedDirectionIndexForIndex == null)
          {
              ResetLastUsedDirection();
          }

          InitIsReachable();

          // Each iteration is one timestep; the loop ends after a step with no moves or after
          // MAX_ITERATIONS steps, and madeMove records whether any step moved something.
          do
          {
              ResetFallingItemsCount();
              _movedItems.Clear();

              loopOverItemsCount += LoopOverItems();

              _step++;
              madeMove |= _movedItems.Count > 0;
          } while (_movedItems.Count > 0 && _step < MAX_ITERATIONS);

          // Trailing waiting steps are trimmed from each path, and a path left with at most one
          // step is removed.
          foreach (var index in board.allIndices)
          {
            var item = board.GetItemAt(LayerId.Items, index);

            MovePath movePath = item.GetComponent<MovePath>(CId.MovePath);
            if (movePath != null)
            {
                movePath.TrimWaitingStepsAtEnd();
                if (movePath.steps.Count <= 1)
                {
                  item.RemoveComponent(CId.MovePath);
                }
            }
          }

          // Returns right after entering the next phase, so no sweep or combo search runs in the
          // same call.
          if(madeMove)
          {
            this.adjustColorSpawningPercentages.Execute();
            this.phases.Enter(PhaseType.AdjustRefilledColors);
            return;
          }
        
          // Without moves, a pending color sweep runs; the combo search runs only when nothing is
          // pending.
          if (!SweepNextColor())
          {
            findAndDissolveCombos.Execute(false);
          }
       }

       private bool SweepNextColor()
       {
         // A sweep is pending while sweeps or colors remain; when the current sweep has no colors
         // left, the next sweep is started before sweeping its next color. Returns whether
         // anything was pending.
         bool hasSweeping = this.colorSweeps.sweepCount > 0 || this.colorSweeps.colorCount > 0;
         if (hasSweeping)
         {
            if (this.colorSweeps.colorCount == 0)
            {
              startNextSweep.Execute();
            }
            sweepNextColor.Execute();
         }
         return hasSweeping;
       }

       private int LoopOverItems()
       {
          int count;
          int loopOverItemsCount = 0;

          // Passes repeat within the same step while each pass adds to _movedItems, capped at
          // MAX_ITERATIONS; later passes reuse the step's timestamps, so a chain of moves lands in
          // one step. Returns the number of passes.
          do
          {
              count = _movedItems.Count;
              ProcessBeaming();
              ProcessFalling();
              loopOverItemsCount++;
          } while (count < _movedItems.Count && loopOverItemsCount < MAX_ITERATIONS);

          AddWaitingSteps();

          return loopOverItemsCount;
       }

       private void AddWaitingSteps()
       {
          // Each Items-layer entity that did not move gets a step at its own position ending at
          // nextTimeStamp, flagged true, so its path covers the step it stood still;
          // EnsureMovePath first adds a start step if the path is empty.
          foreach (var index in board.allIndices)
          {
            var item = board.GetItemAt(LayerId.Items, index);
            if (_movedItems.Contains(item)) continue;

            EnsureMovePath(item, index);
            Vector2 position = board.GetScreenPos(index);
            MovePath movePath = item.GetComponent<MovePath>(CId.MovePath);
            movePath.AddStep(position, nextTimeStamp, BoardNeighbors.NONE, true);
          }
       }

       /// <summary>
       /// Swaps the two entities' BoardPosition indices: the empty entity takes the mover's old
       /// cell on the Items layer, and the mover is written to the empty's old cell on its own
       /// layer only when that index lies inside the board. Only the mover joins _movedItems.
       /// </summary>
       private void MoveItems(Entity emptyItem, Entity movableItem, int direction)
       {
         BoardPosition posA = emptyItem.GetComponent<BoardPosition>(CId.BoardPosition);
         BoardPosition posB = movableItem.GetComponent<BoardPosition>(CId.BoardPosition);

         int targetIndex = posB.index;
         int sourceIndex = posA.index;
         posA.index = targetIndex;
         posB.index = sourceIndex;

         board.SetItemAt(LayerId.Items, emptyItem, posA.index, false);

         int boardCounterIndex = board.GetGridX(targetIndex);
         // Post-increment on the origin column: the first mover in a column gets 0, the third gets
         // 2.
         int fallingItems = fallingItemsCountInColumn[boardCounterIndex]++;

         EnsureMovePath(movableItem, targetIndex);
         AddStep(movableItem, sourceIndex, direction, fallingItems);

         if (sourceIndex >= 0 && sourceIndex < board.count)
         {
            board.SetItemAt(posB.layerId, movableItem, sourceIndex, false);
         }

         // Receives the mover's old index, then its new one.
         CheckConverter(movableItem, targetIndex, sourceIndex, direction);

         _movedItems.Add(movableItem);
       }

       private bool IsBlockingOrEdgeOfBoard(int index)
       {
         // A missing neighbour (-1) counts as edge; otherwise true when any entity in the cell has
         // Blocking.
         if(index == -1) return true;
         IList<Entity> items = board.GetItemsAt(index);
         
         for (int i = items.Count - 1; i >= 0; --i)
         {
            var item = items[i];
            if(item.HasComponent(CId.Blocking))
              return true;
         }
         return false;
       }

       private bool IsBlocking(int index)
       {
         // Unlike IsBlockingOrEdgeOfBoard, a negative index counts as not blocking.
         if (index <= -1)
            return false;

         IList<Entity> items = board.GetItemsAt(index);
         for (int i = items.Count - 1; i >= 0; --i)
         {
            Entity item = items[i];
            if (item.HasComponent(CId.Blocking))
                return true;
         }
         return false;
       }

       private bool IsMovable(int index)
       {
         IList<Entity> items = board.GetItemsAt(index);
         // The entity at position 1 of the cell's list must be Movable, and no entity in the cell
         // may be SwapBlocking; the list must hold at least two entries.
         Entity item = items[1];

         if (!item.HasComponent(CId.Movable)) return false;

         for (int i = items.Count - 1; i >= 0; --i)
         {
            item = items[i];
            if (item.HasComponent(CId.SwapBlocking))
                return false;
         }
         return true;
       }

       private void EnsureMovePath(Entity item, int index)
       {
         // Adds the MovePath when absent; an empty path gets a start step at the cell's screen
         // position at currentTimeStamp, so the first move animates from where the item stood at
         // the start of the step.
         var movePath = item.EnsureComponent<MovePath>(CId.MovePath);
         if (!movePath.hasSteps)
         {
            Vector2 position = board.GetScreenPos(index);
            movePath.AddStep(position, currentTimeStamp, BoardNeighbors.NONE, false);
         }
       }

       private float GetMoveFactorByLevel()
       {
        // Fixed factor scaling every move time and delay.
        return 0.7f;
       }

       private void AddStep(Entity item, int targetIndex, int direction, int fallingItems)
       {
          Vector2 position = board.GetScreenPos(targetIndex);
          MovePath movePath = item.GetComponent<MovePath>(CId.MovePath);

          // The delay is set once per path: min(3, fallingItems) × moveDuration × 0.7 × 0.3. With
          // moveDuration 0.2 and fallingItems 5 it is 3 × 0.2 × 0.7 × 0.3 = 0.126; later moves
          // keep it.
          if(!movePath.hasDelay)
          {
             movePath.delay = Mathf.Min(3, fallingItems) * settings.moveDuration * GetMoveFactorByLevel() * DELAY_FACTOR;
          }

          // For a beam the item is held at its last position until currentTimeStamp if its last
          // step ended earlier, then placed instantly at the cell north of the target, the portal
          // exit, and finally falls south to the target by nextTimeStamp.
          if (direction == BoardNeighbors.BEAM)
          {
            int northIndex = board.GetNeighborIndex(targetIndex, BoardNeighbors.NORTH);
            Vector2 northPosition = board.GetScreenPos(northIndex);
            MoveStep lastStep = movePath.lastStep;

            if(lastStep != null && lastStep.targetTime < currentTimeStamp)
            {
               movePath.AddStep(lastStep.targetPosition, currentTimeStamp, BoardNeighbors.NONE, false);
            }

            movePath.AddStep(northPosition, currentTimeStamp, BoardNeighbors.BEAM, false);
            direction = BoardNeighbors.SOUTH;
          }

          movePath.AddStep(position, nextTimeStamp, direction, false);
       }

       private bool HasComponentAt(int index, int cid)
       {
         // True when any entity in the cell's list has the component.
         IList<Entity> items = board.GetItemsAt(index);
         for (int i = items.Count - 1; i >= 0; --i)
         {
            Entity item = items[i];
            if (item.HasComponent(cid))
                return true;
         }

         return false;
       }

       private bool IsDroppableOnExit(int index)
       {
         // True when the Fields-layer entity is an Exit and the Items-layer entity is Droppable.
         Entity field = board.GetItemAt(LayerId.Fields, index);
         Entity item = board.GetItemAt(LayerId.Items, index);
         return field.HasComponent(CId.Exit) && item.HasComponent(CId.Droppable);
       }

       /// <summary>
       /// Indexed with (i + _step) % 2, which relies on exactly these two entries.
       /// </summary>
       private IList<int> _directions = new List<int>
        {
            BoardNeighbors.NORTH_WEST,
            BoardNeighbors.NORTH_EAST
        };

       private void CheckConverter(Entity moveableItem, int originIndex, int targetIndex, int direction)
       {
        // Items with NoConverted are skipped. originIndex is where the mover started and
        // targetIndex where it ended; beam moves take the non-south branch.
        if (!moveableItem.HasComponent(CId.NoConverted))
        {
            var conns = board.FindItemIndicesWithComponent(LayerId.Covers, CId.Converter);
            // Default converter cell for non-south moves: the midpoint, for example 11 for a move
            // from 10 to 12, which must be a Converter cover next to both cells.
            int converterIndex = (originIndex + targetIndex) / 2;
            bool converted = false;
            if (direction == BoardNeighbors.SOUTH)
            {
                // For a south move, cells from the origin are checked in steps of board.width,
                // stopping before the target, and the last converter found wins. With width 8,
                // origin 5 and target 21, cells 5 and 13 are checked.
                for (int i = originIndex; i < targetIndex; i += board.width)
                {
                    if (conns.Contains(i))
                    {
                        converted = true;
                        converterIndex = i;
                    }
                }
            }
            else
            {
                if (conns.Contains(converterIndex) && board.AreNeighbors(converterIndex, originIndex) && board.AreNeighbors(converterIndex, targetIndex))
                {
                    converted = true;
                }
            }

            if(converted)
            {
                // Without a BoardPosition the mover is left unconverted.
                if (!moveableItem.HasComponent(CId.BoardPosition))
                {
                    return;
                }

                // The ConverterType gets hitpoints 1, or the cover's Hitpoints amount, a 0.020
                // delay, the origin's screen position and the cover's converter id.
                moveableItem.EnsureComponent(CId.Converted);
                var converterType = moveableItem.EnsureComponent<ConverterType>(CId.ConverterType);
                converterType.hitpoints = 1;
                converterType.delay = 0.020f;
                converterType.changeScreenPos = board.GetScreenPos(originIndex);

                var destCover = board.GetItemAt(LayerId.Covers, converterIndex);
                if (destCover.HasComponent(CId.Hitpoints))
                {
                    var hp = destCover.GetComponent<Hitpoints>(CId.Hitpoints);
                    converterType.hitpoints = hp.amount;
                }
                converterType.id = destCover.GetComponent<ConverterType>(CId.ConverterType).id;
            }
        }      
       }

    }

}
