/*
 * Makes a snake companion eat the tapped cell and then crawl straight up and down from it, one
 * cell per step in each direction. Execute moves two arms in one loop, north first and then south
 * on each pass. An arm stops at the first cell that is not eatable or that carries
 * DestroyStopping. Each eaten cell gets its hits scheduled for the time its arm reaches it. The
 * two recorded paths are handed to two new snake entities.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class ActivateSnakeUpDownCompanion : ActivateCompanion
  {
    public ActivateSnakeUpDownCompanion ()
    {
    }

    [Inject]
    public IEntityCache entityCache {
      get;
      set;
    }

    [Inject]
    public InitItemSignal initItem {
      get;
      set;
    }

    [Inject]
    public ISettings settings {
      get;
      set;
    }

    [Inject]
    public HitItemSignal hitItem {
      get;
      set;
    }

    [Inject]
    public IItemHelper itemHelper {
      get;
      set;
    }

    public override void Execute ()
    {
      Entity item = board.GetItemAt (LayerId.Items, activatedIndex);
      // Nothing happens, not even a state change, when the tapped item cannot be eaten or the
      // helper reports that destroying is stopped at that cell.
      if (!item.HasComponent (CId.Eatable) || itemHelper.IsStopDestroying(activatedIndex)) {
          return;
      }
      
      skillType = CompanionTypeId.Snake_Up_Down;

      int index = activatedIndex;
      int northIndex = index;
      int southIndex = index;
      List<MoveStep> pathNorth = new List<MoveStep>();
      List<MoveStep> pathSouth = new List<MoveStep>();
      int height = board.height;

      // The start cell is eaten at time 0, so both arms begin from a cell that has already lost
      // Eatable.
      EatItem (index, 0f);

      pathNorth.Add(new MoveStep() { targetPosition = board.GetScreenPos(index), targetTime = 0f, direction = BoardNeighbors.NONE });
      pathSouth.Add(new MoveStep() { targetPosition = board.GetScreenPos(index), targetTime = 0f, direction = BoardNeighbors.NONE });
  
      // The loop runs board.height times, which is enough for an arm to cross a whole column. A
      // blocked arm keeps its index, so later passes re-test the same neighbour and the arm stays
      // where it is.
      for (int i = 0; i < height; i++)
      {
        // Handle north part
        int nextIndex = board.GetNeighborIndex(northIndex, BoardNeighbors.NORTH);
        Entity nextItem = board.GetItemAt(LayerId.Items, nextIndex);
        if (nextItem.HasComponent (CId.Eatable) && !nextItem.HasComponent(CId.DestroyStopping)) {
          int direction = board.GetDirection(northIndex, nextIndex);
          northIndex = nextIndex;
          Vector2 progress = board.GetScreenPos(northIndex);
          // Pass i lands at (i + 1) times snakeStepDelay; with a delay of 0.1, the third pass (i =
          // 2) reaches its cell at 0.3.
          float targetTime = (i + 1) * settings.snakeStepDelay;
          pathNorth.Add(new MoveStep() { targetPosition = progress, targetTime = targetTime, direction = BoardNeighbors.NORTH });
          EatItem(nextIndex, targetTime);
        }

        // Handle south part
        nextIndex = board.GetNeighborIndex(southIndex, BoardNeighbors.SOUTH);
        Entity nextSouthItem = board.GetItemAt(LayerId.Items, nextIndex);
        if (nextSouthItem.HasComponent (CId.Eatable) && !nextSouthItem.HasComponent(CId.DestroyStopping)) {
          int direction = board.GetDirection(southIndex, nextIndex);
          southIndex = nextIndex;
          Vector2 progress = board.GetScreenPos(southIndex);
          float targetTime = (i + 1) * settings.snakeStepDelay;
          pathSouth.Add(new MoveStep() { targetPosition = progress, targetTime = targetTime, direction = BoardNeighbors.SOUTH });
          EatItem(nextIndex, targetTime);
        }
      }

      // Both snakes are spawned at the tapped cell, and each follows its own path list, whose
      // first step sits on that cell at time 0.
      CreateSnakeItem (activatedIndex, pathNorth);
      CreateSnakeItem (activatedIndex, pathSouth);
      ActivatedCompanion ();
      EnterHandleItemsPhase ();
    }

    /// <summary>
    /// Creates a recyclable item, initialised through initItem with "n" at the index, and queues an
    /// Activated event that carries the path under the "path" key.
    /// </summary>
    private void CreateSnakeItem (int index, List<MoveStep> path)
    {
      Entity snakeItem = entityCache.CreateEntity();
      initItem.Dispatch(snakeItem, "n", index, new InitItemOptionsVO { initFromLevelData = false });
      snakeItem.AddComponent(CId.Recycle);

      ItemEvents eventComponent = snakeItem.EnsureComponent<ItemEvents>(CId.ItemEvents);

      ItemEvents.Event itemEvent = new ItemEvents.Event { id = ItemEventId.Activated };
      itemEvent.options["path"] = path;
      eventComponent.events.Add(itemEvent);
    }

    /// <summary>
    /// Marks a cell as eaten and schedules its hits. Removing Eatable first keeps any arm from
    /// choosing the cell again. Every entity on the cell gets its base event delay set to
    /// targetTime, the arm's arrival time.
    /// </summary>
    private void EatItem (int boardIndex, float targetTime)
    {
      Entity field = board.GetItemAt(LayerId.Items, boardIndex);
      field.RemoveComponent(CId.Eatable);
      IList<Entity> itemsAt = board.GetItemsAt(boardIndex);
      foreach (Entity item in itemsAt) {
        Delay delay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
        delay.delay = targetTime;
      }
      // Items with CollateralDelay are not hit directly; they get a Triggered event, added after
      // their base delay was set above, plus the Triggered flag, and AutoMerging is prevented.
      if (field.HasComponent (CId.CollateralDelay)) {
        ItemEvents eventComponent = field.EnsureComponent<ItemEvents>(CId.ItemEvents);
        ItemEvents.Event itemEvent = new ItemEvents.Event { id = ItemEventId.Triggered };
        itemEvent.AddBaseDelay(field);
        eventComponent.events.Add (itemEvent);
        
        field.EnsureComponent (CId.Triggered);
        field.PreventComponent (CId.AutoMerging);        
      } else {
        Entity cage = board.GetItemAt(LayerId.Covers, boardIndex);
        // All other cells are hit on the cover, item and field layers, each with destroy set to
        // true.
        HitLayer (LayerId.Covers, boardIndex, targetTime, true);
        HitLayer (LayerId.Items, boardIndex, targetTime, true);
        HitLayer (LayerId.Fields, boardIndex, targetTime, true);
      }

    }

    /// <summary>
    /// Dispatches a hit on whatever entity sits on the given layer at the index, passing the
    /// destroy flag through unchanged.
    /// </summary>
    private void HitLayer (LayerId layer, int boardIndex, float targetTime, bool destroy)
    {
      Entity entity = board.GetItemAt(layer, boardIndex);
      hitItem.Dispatch(entity, destroy);
    }
  }
}
