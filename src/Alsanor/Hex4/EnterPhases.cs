/*
 * Commands and helpers that run the phases of a round on a match board and rewrite the board
 * between them. The Enter* commands do their own setup through injected services, then pass a
 * PhaseType to the shared IGamePhases. ExecuteFrameUpdate drains the command queue and then
 * updates the phases. EnterSwitcherSystem swaps the contents of paired switcher cells, and
 * UpdatePipeMove shifts items one cell along every pipe chain or loop. The scoring helpers turn
 * hits and combos into scores, score events, win flags and round progress. Most results are left
 * as components and events on entities (ItemEvents, MovePath, ScreenPosition, scoring flags)
 * rather than returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;



namespace Alsanor.Hex4
{


  public class EnterHandleItems : EnterPhase
  {
    [Inject]
    public IScore score{ set; get; }

    [Inject]
    public ReloadBeforeHandleItemSystem reloadBeforeHandleItem{ set; get; }

    public EnterHandleItems ()
    {

    }

    /// <summary>
    /// The score is reset before the reload system runs and before the phase changes, so per-cell
    /// scores from earlier phases don't carry into this handling pass.
    /// </summary>
    public override void Execute()
    {
      score.Reset ();
      reloadBeforeHandleItem.Execute ();
      Enter (PhaseType.HandleItems);
    }

  }

  /// <summary>
  /// Base for the phase commands. Its own Execute does nothing, and subclasses call Enter after
  /// their setup. phases is set by injection, so Enter only works on an injected instance.
  /// </summary>
  public class EnterPhase : Command
  {

    public EnterPhase ()
    {

    }

    [Inject]
    public IGamePhases phases{ set; get; }

    public override void Execute()
    {
    }

    protected void Enter (PhaseType type)
    {
      phases.Enter (type);
    }


  }


  public class EnterReceivingInput : EnterPhase
  {
    [Inject]
    public ICompanion companion{ set; get; }

    [Inject]
    public RecycleSystem recycler{ set; get; }

    [Inject]
    public IOverlayText overlayText { set; get; }

    [Inject]
    public ShowHintMessageSignal showHintMessage{ set; get; }

    [Inject]
    public ITutorial tutorial { set; get; }

    [Inject]
    public ILocalizationService localizationService{ set; get; }

    [Inject]
    public IBoss boss{ set; get; }

    [Inject]
    public ICreamSpread viralSpead{ set; get; }

    public EnterReceivingInput ()
    {

    }

    /// <summary>
    /// Order matters: the spreading flag is set and the phase is entered before the recycler runs
    /// and before any pending hint is shown.
    /// </summary>
    public override void Execute ()
    {
      viralSpead.isSpiderSpreading = true;
      Enter (PhaseType.ReceivingInput);

      recycler.Execute ();

      // The overlay text works as a one-shot message: it is dispatched once and then reset, so the
      // next entry into this phase doesn't show it again.
      if (overlayText.type != HintMessageType.None) {
        showHintMessage.Dispatch (overlayText.text, overlayText.type);
        overlayText.Reset ();
      }
      // The boss's executed flag is cleared only when boss data is loaded; rounds without a boss
      // skip this.
      if (boss.currentBossData != null) {
        boss.executedAction = false;
      }
    }


    /// <summary>
    /// Fills overlayText with the localized companion text only when the companion is Ready and no
    /// tutorial is active. It only sets the text, which Execute shows and clears when it finds a
    /// non-None type.
    /// </summary>
    private void AddCompanionOverlayText ()
    {
      if (companion.state == CompanionState.Ready && !tutorial.isActive) {
        var text = localizationService.GetText ("ui_companion_full_charged_ghost_text");
        overlayText.Set (HintMessageType.Companion, text);
      }
    }
  }


  public class EnterRenderRefilling : EnterPhase
  {

    [Inject]
    public ILastHurrah lastHurrah{ set; get; }

    [Inject]
    public UpdateMovesUIHelper updateMovesUIHelper{ set; get; }

    [Inject]
    public UpdateScoreAndObjectivesUIHelper updateScoreAndObjectivesUIHelper{ set; get; }

    public EnterRenderRefilling ()
    {

    }

    /// <summary>
    /// A lastRefillingCount of exactly 1 selects the final refilling phase and skips both UI
    /// refreshes. Any other count, including 0, refreshes the score, objectives and moves UI before
    /// entering the normal refilling phase.
    /// </summary>
    public override void Execute()
    {
      if (lastHurrah.lastRefillingCount == 1) {
        phases.Enter (PhaseType.LastRenderRefilling);
      } else {
        updateScoreAndObjectivesUIHelper.Execute ();
        updateMovesUIHelper.Execute ();
        Enter (PhaseType.RenderRefilling);
      }
    }
  }

  public class EnterRenderResult : EnterPhase
  {
    [Inject]
    public ICompanion companion { set; get; }

    [Inject]
    public RecycleSystem recycler { set; get; }

    [Inject]
    public IOverlayText overlayText { set; get; }

    [Inject]
    public ShowHintMessageSignal showHintMessage { set; get; }

    [Inject]
    public ITutorial tutorial { set; get; }

    [Inject]
    public ILocalizationService localizationService{ set; get; }

    [Inject]
    public IBoss boss{ set; get; }

    [Inject]
    public ICreamSpread viralSpead{ set; get; }

    public EnterRenderResult ()
    {

    }

    /// <summary>
    /// Unlike EnterReceivingInput, this only changes the phase and reads none of its injected
    /// services.
    /// </summary>
    public override void Execute ()
    {
      Enter (PhaseType.RenderResultingBoard);
    }
  }

  public class EnterScoring : EnterPhase
  {

    public EnterScoring ()
    {
    }

    public override void Execute()
    {
      Enter(PhaseType.Scoring);
    }
  }


  public class EnterSwitcherSystem: Command
  {

    [Inject]
    public IItemHelper itemHelper { set; get; }

    [Inject]
    public IBoard board{ set; get; }

    [Inject]
    public IRound round { set; get; }

    [Inject]
    public EnterHandleItemsSignal enterHandleItems { set; get; }

    public EnterSwitcherSystem ()
    {
    }

    /// <summary>
    /// Pairs switcher cells by lock color and swaps the contents of each pair. The two arrays are
    /// indexed by color id, so ids must lie in 0..5, or the indexing throws
    /// IndexOutOfRangeException.
    /// </summary>
    public override void Execute()
    {
      var items = board.FindItemsWithComponent (LayerId.Fields, CId.Switcher);
      var lst = new int[6];
      var lst2 = new int[6];
      for (int i = 0; i < lst.Length; i++) {
        lst [i] = 0;
        lst2 [i] = 0;
      }
      BoardPosition pos = null;
      ItemColor clr = null;
      foreach (var item in items) {
        pos = item.GetComponent<BoardPosition> (CId.BoardPosition);
        clr = item.GetComponent<ItemColor> (CId.Lock_Color);
        var colorid = (int)clr.id;
        // The first switcher of a color goes into lst and every later one overwrites lst2.
        // Example: color 2 at cells 14, 30 and 41 gives lst[2]=14 and lst2[2]=41, so cell 30 is
        // left out.
        if (lst [colorid] == 0) {
          lst [colorid] = pos.index;
        } else {
          lst2 [colorid] = pos.index;
        }

      }

      int from = 0;
      int to = 0;

      for (int i = 0; i < lst.Length; i++) {
        from = lst [i];
        to = lst2 [i];
        // A zero entry means "no switcher", so a switcher at board index 0 can never take part in
        // a swap.
        if (from > 0 && to > 0) {
          SwithItem (from, to);
        }
      }
      // The handle-items signal is dispatched even when no pair was swapped.
      enterHandleItems.Dispatch ();

    }

    /// <summary>
    /// Both cells are cleared before anything is placed. Placing first would let the clearing of
    /// the second cell null the items just moved into it. Only entities with a BoardPosition move,
    /// and each gets a Switch_in event.
    /// </summary>
    private void SwithItem (int indexfrom, int indexto)
    {
      var items = board.GetItemsAt (indexfrom);

      for (int i = 0; i < items.Count; i++) {
        var item = items [i];
        if (item.HasComponent (CId.BoardPosition)) {
          var pos = item.GetComponent<BoardPosition> (CId.BoardPosition);
          board.SetItemAt (pos.layerId, null, pos.index);
          var itemEvents = item.EnsureComponent<ItemEvents> (CId.ItemEvents);
          var e = new ItemEvents.Event{ id = ItemEventId.Switch_in };

          itemEvents.events.Add (e);
        }
      }
      var items2 = board.GetItemsAt (indexto);
      for (int i = 0; i < items2.Count; i++) {
        var item = items2 [i];
        if (item.HasComponent (CId.BoardPosition)) {
          var pos = item.GetComponent<BoardPosition> (CId.BoardPosition);
          board.SetItemAt (pos.layerId, null, pos.index);
          var itemEvents = item.EnsureComponent<ItemEvents> (CId.ItemEvents);
          var e = new ItemEvents.Event{ id = ItemEventId.Switch_in };

          itemEvents.events.Add (e);

        }
      }

      for (int i = 0; i < items.Count; i++) {
        var item = items [i];
        if (item.HasComponent (CId.BoardPosition)) {
          SetScreenPosition (item, indexto);
        }
      }
      for (int i = 0; i < items2.Count; i++) {
        var item = items2 [i];
        if (item.HasComponent (CId.BoardPosition)) {
          SetScreenPosition (item, indexfrom);
        }
      }
    }

    /// <summary>
    /// Writes the new index into BoardPosition and re-registers the item on its layer at that
    /// index. It then sets a ScreenPosition from the cell's grid coordinates, where screen y
    /// depends on both grid y and grid x. UpdateScreenPosition flags the item so its view is moved.
    /// </summary>
    protected void SetScreenPosition (Entity _item, int _index)
    {
      var boardPosition = _item.GetComponent<BoardPosition> (CId.BoardPosition);
      boardPosition.index = _index;

      board.SetItemAt (boardPosition.layerId, _item, _index);

      var screenPosition = _item.AddComponent<ScreenPosition> (CId.ScreenPosition);
      screenPosition.x = board.GetScreenX (board.GetGridX (_index));
      screenPosition.y = board.GetScreenY (board.GetGridY (_index), board.GetGridX (_index));
      _item.AddComponent (CId.UpdateScreenPosition);
    }
  }

  public class ExecuteFrameUpdate : Command
  {

    [Inject]
    public float deltaTime{ set; get; }

    [Inject]
    public IGamePhases phases{ set; get; }

    [Inject]
    public ICommandQueue commandQueue{ set; get; }

    /// <summary>
    /// HasNext is checked again after each command, so commands queued while the queue drains also
    /// run this frame, before phases.Update.
    /// </summary>
    public override void Execute()
    {
      while (commandQueue.HasNext()) {
        commandQueue.ExecuteNext ();
      }
      phases.Update ();
    }

  }

  public class UpdatePipeMove : Command
  {

    private const float DELAY_FACTOR = 0.3f;

    [Inject]
    public IItemHelper itemHelper { set; get; }

    [Inject]
    public IBoard board{ set; get; }

    [Inject]
    public IRound round { set; get; }

    [Inject]
    public ISettings settings{ set; get; }

    [Inject]
    public IEntityCache entityCache{ set; get; }

    /// <summary>
    /// Moves every non-background positioned item from fromIndex to targetIndex on the board. The
    /// old index is kept so the animation starts at the origin cell and moves one cell in the given
    /// direction.
    /// </summary>
    private void MoveAllItems (int fromIndex, int targetIndex, int direction)
    {
      var items = board.GetItemsAt (fromIndex);
      for (int j = 0; j < items.Count; j++) {
        var item = items [j];

        if (item.HasComponent (CId.BoardPosition)) {
          var boardPosition = item.GetComponent<BoardPosition> (CId.BoardPosition);
          if (boardPosition.layerId == LayerId.Background) {
            continue;
          }
          RemoveItemFromBoard (item);
          var boardOriginIndex = boardPosition.index;
          boardPosition.index = targetIndex;
          board.SetItemAt (boardPosition.layerId, item, targetIndex,false);
          MoveItem (item, boardOriginIndex, direction);
        }
      }
    }

    private void RemoveItemsFromeBoard (IList<Entity> items)
    {
      for (var i = 0; i < items.Count; i++) {
        RemoveItemFromBoard (items [i]);
      }
    }

    /// <summary>
    /// Background-layer items and items without a BoardPosition stay on the board.
    /// </summary>
    private void RemoveItemFromBoard (Entity item)
    {
      var itemPosition = item.GetComponent<BoardPosition> (CId.BoardPosition);
      if (itemPosition != null) {
        if (itemPosition.layerId == LayerId.Background) {
          return;
        }
        board.SetItemAt (itemPosition.layerId, null, itemPosition.index,false);
      }
    }

    /// <summary>
    /// Starts a path at the origin cell's screen position if the item has none, then adds one step
    /// to the neighboring screen position in the given direction.
    /// </summary>
    private void MoveItem (Entity movableItem, int boardOriginIndex, int direction)
    {
      var pos = board.GetScreenPos (boardOriginIndex);
      EnsureMovePath (movableItem, pos);
      var targetPos = board.GetScreenPosOfDirection (pos, direction);
      AddStep (movableItem, targetPos);
    }

    /// <summary>
    /// A delay already set on the path is kept, and otherwise it is zeroed. The step lasts
    /// settings.pipeItemMoveDuration.
    /// </summary>
    private void AddStep (Entity item, Vector2 targetPos)
    {
      var movePath = item.GetComponent<MovePath> (CId.MovePath);
      if (!movePath.hasDelay) {
        movePath.delay = 0.0f;
      }
      movePath.AddStep (targetPos, settings.pipeItemMoveDuration, BoardNeighbors.NONE, false);
    }

    /// <summary>
    /// The start point is added only to an empty path. An item that already has steps keeps them,
    /// and the new step is appended after them.
    /// </summary>
    private void EnsureMovePath (Entity item, Vector2 startPos)
    {
      var movePath = item.EnsureComponent<MovePath> (CId.MovePath);
      if (!movePath.hasSteps) {
        movePath.AddStep (startPos, 0.0f, BoardNeighbors.NONE, false);
      }
    }


    public override void Execute ()
    {
      // list begins with every pipe cell. Cells reached from a pipe start are removed from it, so
      // the second loop below sees only pipes in closed loops.
      var list = new List<int>(board.FindFixedItemListWithComponent (LayerId.Fields, CId.Pipe).ToArray ());

      if (list.Count > 0) {
        ModelInstance.Instance.audioService.Play (AudioId.PipeMove, 0.26f,true);
      }
      var startList = board.FindFixedItemListWithComponent(LayerId.Fields, CId.PipeStart);
      Entity entity;
      PipeType pipe;
      int idx;
      int idx2;
      IList<Entity> firstItems = null;


      

      for (idx = 0; idx < startList.Count; idx++) {
        var pipeIndices = new List<int> ();
        int i = startList [idx];
        // Follows toDirection from the start cell, collecting cells until it reaches a field
        // without a pipe or a neighbor index of 0 or below. Each start cell is expected to hold a
        // pipe, because pipeIndices[0] is read afterwards.
        while (i > 0) {
          entity = board.GetItemAt (LayerId.Fields, i);
          pipe = entity.GetComponent<PipeType> (CId.Pipe);
          if (pipe == null) {
            i = -1;
          } else {
            pipeIndices.Add (i);
            list.Remove (i);
            i = board.GetNeighborIndex (i, pipe.toDirection);
          }
        }

        // Walks the chain backwards so each target cell is emptied before items move into it.
        // Example chain [5,6,7]: cell 7's items leave the board with Pipe_Out and ToBeRemoved,
        // then 6 moves to 7 and 5 moves to 6.
        idx2 = pipeIndices.Count - 1;
        while (idx2 >= 0) {
          entity = board.GetItemAt (LayerId.Fields, pipeIndices [idx2]);
          pipe = entity.GetComponent<PipeType> (CId.Pipe);
          if (idx2 == pipeIndices.Count - 1) {
            firstItems = board.GetItemsAt (pipeIndices [idx2]);
            RemoveItemsFromeBoard (firstItems);

            foreach(Entity item in firstItems){
              var boardPosition = item.GetComponent<BoardPosition> (CId.BoardPosition);
              if (boardPosition != null && boardPosition.layerId != LayerId.Background) {
                
                MoveItem (item, boardPosition.index, pipe.toDirection);
                item.AddComponent (CId.ToBeRemoved);
                item.AddComponent (CId.PreventBounce);
                item.PreventComponent (CId.ItemEvents);
                var itemEvents = item.EnsureComponent<ItemEvents> (CId.ItemEvents);
                var e = new ItemEvents.Event { id = ItemEventId.Pipe_Out };

                itemEvents.events.Add (e);
              }
            }

          } else {
            MoveAllItems (pipeIndices [idx2], pipeIndices [idx2 + 1], pipe.toDirection);
          }
          idx2--;
        }

        // Items that left the chain's last cell come back as new entities in its first cell,
        // sliding in from the side given by the first pipe's fromDirection.
        var firstIndex = pipeIndices [0];
        var fieldEntity = board.GetItemAt (LayerId.Fields, firstIndex);
        PipeType fieldPipeType = fieldEntity.GetComponent<PipeType> (CId.Pipe);
        foreach (Entity item in firstItems) {
          var boardPosition = item.GetComponent<BoardPosition> (CId.BoardPosition);
          if (boardPosition != null && boardPosition.layerId != LayerId.Background) {
            Entity newItem = entityCache.CreateEntity ();
            // The copy gets a fresh ViewComponent that holds only the prefab id, plus AddItemView,
            // so it gets its own view instead of the exiting item's view.
            newItem.CopyComponentsFrom (item);
            ViewComponent viewComponent;
            if (newItem.HasComponent (CId.ViewComponent)) {
              viewComponent = newItem.GetComponent<ViewComponent> (CId.ViewComponent);
              var prefabId = viewComponent.prefabId;
              viewComponent = newItem.AddComponent<ViewComponent> (CId.ViewComponent);
              viewComponent.prefabId = prefabId;
              newItem.AddComponent (CId.AddItemView);
              newItem.EnsureComponent (CId.UpdateLayer);
            }
            newItem.AddComponent<ScreenPosition> (CId.ScreenPosition);

            // The original was flagged ToBeRemoved above, so the copy must not keep that flag or
            // it would be removed too.
            newItem.PreventComponent (CId.ToBeRemoved);

            newItem.GetComponent<BoardPosition> (CId.BoardPosition).index = firstIndex;
            board.SetItemAt (boardPosition.layerId, newItem, firstIndex,false); 

            Vector2 endPos = board.GetScreenPos (firstIndex);
            Vector2 startPos = board.GetScreenPosOfDirection (endPos, fieldPipeType.fromDirection);
            // The exit path copied from the original is dropped. The new path starts one cell off
            // the first cell and ends on it.
            newItem.RemoveComponent (CId.MovePath);
            EnsureMovePath (newItem, startPos);
            AddStep (newItem, endPos);

            newItem.PreventComponent (CId.ItemEvents);
            var itemEvents = newItem.EnsureComponent<ItemEvents> (CId.ItemEvents);
            var e = new ItemEvents.Event { id = ItemEventId.Pipe_In };
            itemEvents.events.Add(e);

            // Both hitpoint values are set to the current amount, so the view shows the copy's
            // hitpoints without a change; this event waits 0.05 on top.
            if (newItem.HasComponent(CId.Hitpoints)) {
              var hp = newItem.GetComponent<Hitpoints> (CId.Hitpoints);
              var data = new Dictionary<string, object> ();
              data.Add ("hitpoints", hp.amount);
              data.Add ("hitpointsStart", hp.amount);
              e = new ItemEvents.Event {
                id = ItemEventId.HitpointsChanged,
                options = data
              };
              e.delay = 0.05f;
              itemEvents.events.Add (e);
            }

            // Any exploding or shooting kind of item gets the idle bomb event again, as its view
            // is new.
            if (newItem.HasComponent (CId.Exploding) || newItem.HasComponent (CId.CanExploding) || newItem.HasComponent (CId.BombShooting) || newItem.HasComponent (CId.BulletShooting) || newItem.HasComponent (CId.ColorShooting) || newItem.HasComponent (CId.CrossShooting)) {
              itemEvents = newItem.EnsureComponent<ItemEvents> (CId.ItemEvents);
              e = new ItemEvents.Event {
                id = ItemEventId.Bomb_Idle
              };
              itemEvents.events.Add (e);
            }

            if (newItem.HasComponent(CId.ItemColor)) {
              newItem.AddComponent (CId.UpdateViewColor);
            }

            if (newItem.HasComponent(CId.Wheel)) {
              var wheel = newItem.GetComponent<Wheel> (CId.Wheel);
              var itemEvent = newItem.EnsureComponent<ItemEvents> (CId.ItemEvents);
              var evt = new ItemEvents.Event {
                id = ItemEventId.UpdateWheelRemainColors
              };
              evt.options["color_count"] = wheel._colorCount;
              evt.options["wheel_remain_colors"] = wheel.GetRemainColors();
              itemEvent.events.Add (evt);
            }
          }
        }

        // Every pipe field in the chain gets a Pipe_Move event carrying its own from and to
        // directions.
        idx2 = pipeIndices.Count - 1;
        while (idx2 >= 0) {
          var item2 = board.GetItemAt (LayerId.Fields, pipeIndices [idx2]);
          var pipe2 = item2.GetComponent<PipeType> (CId.Pipe);
          var fieldItemEvents = item2.EnsureComponent<ItemEvents> (CId.ItemEvents);
          var evt = new ItemEvents.Event {
            id = ItemEventId.Pipe_Move
          };
          evt.options ["fromeDir"] = pipe2.fromDirection;
          evt.options ["toDir"] = pipe2.toDirection;
          fieldItemEvents.events.Add (evt);

          idx2--;
        }

      }

      // The remaining pipes form closed loops. Each pass takes the first remaining cell and
      // follows toDirection back to it, adding only unvisited cells. Example: 10→11→12→10 gives
      // [10,11,12], and all three cells leave list.
      while (list.Count > 0) {
        var indicesList = new List<int> ();
        int nextIndex = list [0];
        entity = board.GetItemAt (LayerId.Fields, nextIndex);
        pipe = entity.GetComponent<PipeType> (CId.Pipe);
        var indx = board.GetNeighborIndex (nextIndex, pipe.toDirection);
        indicesList.Add (nextIndex);
        indicesList.Add (indx);
        list.Remove (nextIndex);
        list.Remove (indx);

        while (indx != nextIndex) {
          entity = board.GetItemAt (LayerId.Fields, indx);
          pipe = entity.GetComponent<PipeType> (CId.Pipe);
          indx = board.GetNeighborIndex (indx, pipe.toDirection);
          if (!indicesList.Contains(indx)) {
            indicesList.Add (indx);
            list.Remove (indx);
          }
        }

        // As with chains, the walk runs backwards. Cell 12's items are lifted off and kept in
        // firstItems, then 11 moves to 12 and 10 moves to 11, and each field gets a Pipe_Move
        // event.
        idx = indicesList.Count - 1;
        while (idx >= 0) {
          entity = board.GetItemAt (LayerId.Fields, indicesList [idx]);
          pipe = entity.GetComponent<PipeType> (CId.Pipe);
          if (idx == indicesList.Count - 1) {
            firstItems = board.GetItemsAt (indicesList [idx]);
            RemoveItemsFromeBoard (firstItems);

          } else {
            MoveAllItems (indicesList [idx], indicesList [idx + 1], pipe.toDirection);
          }

          var item2 = board.GetItemAt (LayerId.Fields, indicesList [idx]);
          var pipe2 = item2.GetComponent<PipeType> (CId.Pipe);
          var fieldItemEvents = item2.EnsureComponent<ItemEvents> (CId.ItemEvents);
          var evt = new ItemEvents.Event {
            id = ItemEventId.Pipe_Move
          };
          evt.options ["fromeDir"] = pipe2.fromDirection;
          evt.options ["toDir"] = pipe2.toDirection;
          fieldItemEvents.events.Add (evt);

          idx--;
        }

        var firstIndex = indicesList [0];
        var lastindex = indicesList [indicesList.Count - 1];

        entity = board.GetItemAt (LayerId.Fields, lastindex);
        pipe = entity.GetComponent<PipeType> (CId.Pipe);

        // The lifted items are placed in the first cell as the same entities, without copies, and
        // animated from the last cell in the last pipe's direction, so the loop turns by one cell.
        for (idx2 = 0; idx2 < firstItems.Count; idx2++) {
          var item = firstItems [idx2];
          if (item.HasComponent (CId.BoardPosition)) {
            var boardPosition = item.GetComponent<BoardPosition> (CId.BoardPosition);
            if (boardPosition.layerId == LayerId.Background) {
              continue;
            }
            boardPosition.index = firstIndex;
            board.SetItemAt (boardPosition.layerId, item, firstIndex,false);

            MoveItem (item, lastindex, pipe.toDirection);
          }
        }


      }


    }
  }

  public class AddScoreTexts : Command
  {
    [Inject]
    public IColors colors { set; get; }

    [Inject]
    public IScore score{ set; get; }

    [Inject]
    public IBoard board{ set; get; }

    [Inject]
    public AnimationHelper animationHelper{ set; get; }

    /// <summary>
    /// Every board cell with a positive field score gets a score event on its Fields-layer entity.
    /// The score is then reset, so each amount is shown once.
    /// </summary>
    public override void Execute()
    {
      for (int idx = 0; idx < board.count; idx++) {
        int fieldScore = score.GetFieldScore (idx);

        if (fieldScore > 0) {
          var item = board.GetItemAt (LayerId.Fields, idx);
          AddScoreItemEvent (item, fieldScore, idx);
        }
      }
      score.Reset ();
    }

    /// <summary>
    /// Picks the event by the Score_More buff: 40..59 gives Score_More_2, 60 and up gives
    /// Score_More_3, 11..39 gives Score_More_1, and 10 or less keeps Score. Example: a buff of 45
    /// gives Score_More_2. The buff component is removed, so it applies to one event only.
    /// </summary>
    private void AddScoreItemEvent (Entity item, int score, int index)
    {
      var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
      var e = new ItemEvents.Event { id = ItemEventId.Score };
      var buff = item.GetComponent<BuffArg> (CId.Score_More);
      if (buff != null) {
        if (buff.buff >= 40 && buff.buff < 60) {
          e = new ItemEvents.Event {
            id = ItemEventId.Score_More_2
          };

        } else if (buff.buff >= 60) {
          e = new ItemEvents.Event {
            id = ItemEventId.Score_More_3
          };

        } else if (buff.buff > 10) {
          e = new ItemEvents.Event {
            id = ItemEventId.Score_More_1
          };
        }
        item.RemoveComponent (CId.Score_More);
      }
      e.options["score"] = score;
      // A colored item stores its palette color in ScoreColor. Whenever a ScoreColor exists,
      // including one just added, the event's color option is set to white.
      if (item.HasComponent(CId.ItemColor)) {
        var color = colors.GetColor(item.GetComponent<ItemColor>(CId.ItemColor).id);
        var scoreColor = item.EnsureComponent<ScoreColor>(CId.ScoreColor);
        scoreColor.color = color;
      }
      if (item.HasComponent(CId.ScoreColor)) {
        e.options["color"] = Color.white;
      }
      e.AddBaseDelay(item);
      var iitem = board.GetItemAt (LayerId.Items, index);

      // The event's delay is raised to at least the delay animationHelper reports for the
      // Items-layer entity at the same cell.
      var disp = animationHelper.GetItemEventDelay (iitem);
      if (e.delay < disp) {
        e.delay = disp;
      }
      itemEvents.events.Add(e);

    }
  }

  public class CalculateObjectiveHitpoints : Command {

    [Inject]
    public ReturnValue<int> amount { set; get; }

    [Inject]
    public IBoard board { set; get; }

    [Inject]
    public ILevel level { set; get; }

    /// <summary>
    /// Adds up the hitpoints of every item at every board index whose type appears in the level's
    /// type winning conditions, and returns the total through the injected ReturnValue. Example:
    /// objective items with 3 and 2 hitpoints give 5.
    /// </summary>
    public override void Execute()
    {
      var amount = 0;
      for (int i = 0, indicesCount = board.allIndices.Count; i < indicesCount; i++) {
        var index = board.allIndices[i];
        var items = board.GetItemsAt(index);
        for (var j = 0; j < items.Count; j++) {
          var item = items[j];
          if (item.HasComponent(CId.ItemType) &&
              item.HasComponent(CId.Hitpoints)) {
            var type = item.GetComponent<ItemType>(CId.ItemType);
            var hp = item.GetComponent<Hitpoints>(CId.Hitpoints);
            if (level.typeWinningConditions.ContainsKey(type.id)) {
              amount += hp.amount;
            }
          }
        }
      }
      this.amount.value = amount;
    }

  }

  public class CheckWinningConditionsHelper
  {
    private bool _conditionFullfilled = false;
    private bool _conditionFailed = false;

    [Inject]
    public ILevel level{ set; get; }

    [Inject]
    public IScore score{ set; get; }

    [Inject]
    public IObjectives objectives{ set; get; }

    [Inject]
    public IRound round{ set; get; }

    [Inject]
    public CalculateObjectiveHitpointsSignal calculateObjectiveHitpoints { set; get; }

    [Inject]
    public IRoundStats roundStats{ set; get; }


    /// <summary>
    /// Both flags are reset on each call. Any passing check sets fulfilled, and any failing
    /// CheckAmount sets failed. The round is won only when something passed and nothing failed.
    /// neededValue and collectedValue are built at the same time for the progress ratio.
    /// </summary>
    public void Execute (ReturnValue<bool> gameWon)
    {
      _conditionFullfilled = false;
      _conditionFailed = false;


      int neededValue = 0;
      int collectedValue = 0;

      if (level.minScoreWinningCondition > 0) {
        neededValue += level.minScoreWinningCondition;
        collectedValue += score.amount;

        // The score must strictly exceed the minimum. While the level has a move limit and the
        // round still has moves left, the score alone does not fulfil the win.
        var enoughScore = score.amount > level.minScoreWinningCondition;
        var limitedMoves = (level.maxMoves > 0 && round.moves < round.maxMoves);

        if (enoughScore && !limitedMoves) {
          _conditionFullfilled = true;
        }
      }

      // Assignment replaces any score totals added above. Example: maxMoves 20 and 20 moves made
      // give 20/20, and the win is fulfilled.
      if (level.movesOver) {
        neededValue = level.maxMoves;
        collectedValue = round.moves;

        if (collectedValue >= neededValue) {

          _conditionFullfilled = true;
        }
      }

      if(level.typeWinningConditions.Count > 0){
        var condValue = 0;
        var collValue = 0;
        foreach (var condition in level.typeWinningConditions) {
          var amountCollected = objectives.GetTypeCount (condition.Key);
          // The required amount includes the round's extra for this type, but the progress totals
          // below add only the base condition value.
          var amountRequired = condition.Value + round.GetExtraWinningCondition(condition.Key);
          Log.Info(condition.Key + " : " + amountCollected + " / " + amountRequired);
          this.CheckAmount(amountRequired,amountCollected);
          condValue += condition.Value;
          collValue += amountCollected;
        }
        // When objective hitpoints exist, progress is measured by damage done. Example: initial 30
        // and 12 remaining add 30 needed and 18 collected. Otherwise the base amounts and the
        // uncapped collected counts are added.
        if(round.initialObjectiveHitpoints > 0) {
          var value = new ReturnValue<int>();
          calculateObjectiveHitpoints.Dispatch(value);
          round.objectiveHitpoints = value.value;

          neededValue += round.initialObjectiveHitpoints;
          collectedValue += round.initialObjectiveHitpoints-round.objectiveHitpoints;
        } else {
          neededValue += condValue;
          collectedValue += collValue;
        }
      }

      if(level.skillWinningConditions.Count >0){

        int condValue = 0;
        int collValue = 0;
        // Each skill condition is checked on its own, and its counts are added to the progress
        // totals uncapped.
        foreach (var condition in level.skillWinningConditions) {
          collValue = objectives.GetSkillCount (condition.Key);
          condValue = condition.Value;

          this.CheckAmount(condValue,collValue);
          neededValue += condValue;
          collectedValue += collValue;
        }
      }


      foreach (var cond in level.colorWinningConditions) {
        var amount = 0;
        string colors = string.Empty;
        // A condition can cover several colors, and their counts are added together. The collected
        // amount is capped at the required one, so 14 collected against 10 needed adds only 10.
        foreach (var color in cond.colors) {
          amount += objectives.GetColorCount (color);
          colors += color + " ";
        }
        Log.Info (colors + " : " + amount + " / " + cond.amount);
        this.CheckAmount (cond.amount, amount);
        neededValue += cond.amount;
        collectedValue += Math.Min(amount,cond.amount);
      }





      round.progress = (1.0f*collectedValue)/neededValue;
      TrackEvent ();
      Log.Info ("ROUND PROGRESS : " + collectedValue + " / " +neededValue + " [" + level.name +"]");

      roundStats.objectiveItemsRequired = neededValue;
      roundStats.objectiveItemsCollected = collectedValue;

      gameWon.value = _conditionFullfilled && !_conditionFailed;
    }

    private void TrackEvent()
    {
      // The progress ratio is rounded to 2 decimals and stored in the UI state.
      ModelInstance.Instance.uiState.levelInfo.progress = ExtensionsClassCSharp.Round(round.progress, 2);
    }


    /// <summary>
    /// This is public, so other callers can add results between resets. A single shortfall blocks
    /// the win.
    /// </summary>
    public void CheckAmount(int amountRequired, int amountCollected) {
      if (amountCollected >= amountRequired) {
        _conditionFullfilled = true;
      } else {
        _conditionFailed = true;
      }
    }

  }

  public class ScoreComboHelper
  {

    [Inject]
    public ISettings settings{ set; get; }

    [Inject]
    public IBoard board{ set; get; }

    /// <summary>
    /// The combo score is the item count squared times the setting. Example: 4 items with a setting
    /// of 10 give 160. Only the center item keeps a ScoringValue, while the others drop
    /// ScoringValue and ToBeScored, so the combo scores once.
    /// </summary>
    public void Execute (Combo combo)
    {
      int amount = combo.items.Count;
      int comboScore = amount * amount * settings.scoreComboItem;

      for (var i = 0; i < amount; i++) {
        int idx = combo.items [i];
        Entity item = board.GetItemAt (LayerId.Items, idx);

        if (idx == combo.center) {
          item.EnsureComponent<ScoringValue> (CId.ScoringValue).amount = comboScore;
        } else {
          item.PreventComponent (CId.ScoringValue);
          item.PreventComponent (CId.ToBeScored);  
        }
      }
    }
  }

  public class ScoreItemHitsHelper
  {

    [Inject]
    public IScore score{ set; get; }

    [Inject]
    public ISettings settings{ set; get; }

    [Inject]
    public ILevel level{ set; get; }

    [Inject]
    public IColors colors{ set; get; }

    [Inject]
    public IBoard board{ set; get; }

    [Inject]
    public IPassiveSkillDataPerRound_Game passiveSkillDatarPer_Game{ set; get; }
  

    [Inject]
    public IUIState uiState{ set; get; }

    /// <summary>
    /// Scores only items that have all four required components, and records the result against the
    /// item's cell index.
    /// </summary>
    public void Execute (Entity item)
    {
      if (!HasRequiredComponents (item)) {
        return;
      }

      passiveSkillDatarPer_Game.UpdateLayerScore (item);

      var hitPoints = item.GetComponent<Hitpoints> (CId.Hitpoints);
      var damage = item.GetComponent<Damage> (CId.Damage);

      var destroy = damage.destroy;

      // A destroy hit counts all remaining hitpoints, and otherwise the damage count capped at the
      // hitpoints. Example: 3 hitpoints with damageCount 5 give 3 hits, and the same with destroy
      // set also gives 3.
      var hitsCount = destroy ? hitPoints.amount : Math.Min (damage.damageCount, hitPoints.amount);

      var itemType = item.GetComponent<ItemType> (CId.ItemType).id;
      
      var isObjectiveType = level.IsObjectiveType (itemType);

      // Objective types use the objective multiplier, and any other type uses the obstacle
      // multiplier.
      var layerMultiplicator = isObjectiveType ? settings.scoreObjectiveLayer : settings.scoreObstacleLayer;

      var totalScore = layerMultiplicator * hitsCount;

      var position = item.GetComponent<BoardPosition> (CId.BoardPosition);


      score.AddScore (totalScore,position.index);

    }

    private bool HasRequiredComponents (Entity item)
    {
      return item.HasComponent (CId.LayerScoring) &&
      item.HasComponent (CId.ItemType) &&
      item.HasComponent (CId.Hitpoints) &&
      item.HasComponent (CId.Damage);
    }


  }
}
