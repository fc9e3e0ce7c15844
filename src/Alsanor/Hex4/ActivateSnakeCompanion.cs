/*
 * Sends a snake from the activated cell along a random path of edible neighbors, eating each cell
 * it enters. Execute builds the path step by step with SeededRandom and never revisits a cell.
 * EatItem schedules each cell's destruction for the moment the snake arrives. Finally a snake
 * entity is created and given the path through an Activated event, and the companion is marked
 * used.
 */
using System;
using Alsanor.Lambda;
using Alsanor.Utils;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{

	public class ActivateSnakeCompanion :ActivateCompanion
	{
		[Inject]
		public IEntityCache entityCache{ get; set;}
		
		[Inject]
		public InitItemSignal initItem { get; set; }
		
		[Inject]
		public ISettings settings{ get; set; }
		
		[Inject]
		public HitItemSignal hitItem{ get; set; }	
		
		[Inject]
		public IItemHelper itemHelper{ get; set; }

		public override void Execute ()
		{		
			// The start cell must be eatable, not stop-destroying and not constrained by its
			// cover. Otherwise nothing happens and the companion is not used.
			Entity entity = board.GetItemAt (LayerId.Items, activatedIndex);
			if( !entity.HasComponent (CId.Eatable) || itemHelper.IsStopDestroying(activatedIndex) || itemHelper.IsCoverConstrain(activatedIndex))
				return;

			skillType = CompanionTypeId.Snake;
				
			int prevIndex = activatedIndex;
			List<MoveStep> path = new List<MoveStep> ();
			int maxSteps = settings.snakeMaxSteps;
			// The start cell is eaten at time 0 and is the first path step, with no direction.
			EatItem (prevIndex, 0);
			path.Add (new MoveStep { 
				targetPosition = board.GetScreenPos (prevIndex), targetTime = 0, direction = BoardNeighbors.NONE });
			
			List<int> explored = new List<int>();	
			explored.Add(prevIndex);		
			
			// At most snakeMaxSteps moves. The walk ends early when no unexplored edible neighbor
			// remains.
			for (int i = 0; i < maxSteps; i++) 
			{
				List<int> neighborIndices = new List<int>(board.GetNeighborIndices (prevIndex));

				// Iterates backward so that RemoveAt does not skip entries.
				for(int j = neighborIndices.Count-1 ; j>=0 ; j--)
				{
					Entity e = board.GetItemAt (LayerId.Items, neighborIndices[j]);
					if(!e.HasComponent (CId.Eatable)
					   || itemHelper.IsStopDestroying(neighborIndices[j])
					   || itemHelper.IsCoverConstrain(neighborIndices[j])){
							neighborIndices.RemoveAt(j);
					}
				}

				if (0 == neighborIndices.Count) {
					break;
				}
				int randomIndex = SeededRandom.NextInt(neighborIndices.Count);
				int toIndex = neighborIndices [randomIndex];

				// Already visited picks are removed and the pick is rerolled. If every candidate
				// was visited, the check below ends the walk.
				while( explored.Contains(toIndex))
				{
					neighborIndices.Remove(toIndex);
					if( neighborIndices.Count >0 )
					{
						randomIndex = SeededRandom.NextInt(neighborIndices.Count);
						toIndex = neighborIndices[randomIndex];
					}
					else
					{
						break;
					}
				}

				if(explored.Contains(toIndex))
				{
					break;
				}

				Vector2 pos =  board.GetScreenPos (toIndex);
				// Arrival times grow linearly with the step number. With a step delay of 0.1 s,
				// the third move (i = 2) arrives at 0.3 s.
				float targetTime = (i + 1) * settings.snakeStepDelay;
				int direction = board.GetDirection (prevIndex, toIndex);
				path.Add (new MoveStep { 
					targetPosition = pos, targetTime = targetTime, direction = direction });
				prevIndex = toIndex;


				explored.Add(toIndex);
				EatItem (prevIndex, targetTime);
			}

			explored.Clear();
			CreateSnakeItem(activatedIndex, path);
			ActivatedCompanion ();

			EnterHandleItemsPhase();
		}

		/// <summary>
		/// Creates the snake item at the start index without level data. The Recycle component is
		/// added, and the path travels in the Activated event's "path" option.
		/// </summary>
		private void CreateSnakeItem(int index, List<MoveStep> path)
		{
			Entity snake = entityCache.CreateEntity ();
			initItem.Dispatch (snake, "n", index, new InitItemOptionsVO() {initFromLevelData = false});
			snake.AddComponent (CId.Recycle);
			ItemEvents events = snake.EnsureComponent<ItemEvents> (CId.ItemEvents);
			ItemEvents.Event activateEvent = new ItemEvents.Event () { id = ItemEventId.Activated };
			activateEvent.options ["path"] = path;
			events.events.Add (activateEvent);
		}
		
		/// <summary>
		/// Removes Eatable from the item, and gives every entity in the cell a base delay equal to
		/// the snake's arrival time. Items with CollateralDelay are triggered and barred from
		/// auto-merging. Otherwise the covers, items and fields layers are hit in that order with
		/// destroy set.
		/// </summary>
		private void EatItem (int boardIndex, float targetTime)
		{
			Entity entity = board.GetItemAt (LayerId.Items, boardIndex);
			entity.RemoveComponent (CId.Eatable);
			
			IList<Entity> items = board.GetItemsAt(boardIndex);
			foreach(var item in items){
				Delay delay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
				delay.delay = targetTime;
			}
			
			if (entity.HasComponent (CId.CollateralDelay)) {
				
				ItemEvents events = entity.EnsureComponent<ItemEvents> (CId.ItemEvents);
				ItemEvents.Event triggerEvent = new ItemEvents.Event () { id = ItemEventId.Triggered };
				triggerEvent.AddBaseDelay (entity);
				events.events.Add (triggerEvent);
				entity.EnsureComponent (CId.Triggered);
				entity.PreventComponent (CId.AutoMerging);
			} else {
				Entity cover = board.GetItemAt (LayerId.Covers, boardIndex);
					HitLayer( LayerId.Covers , boardIndex, targetTime  , true);
					HitLayer( LayerId.Items , boardIndex, targetTime  , true);
					HitLayer( LayerId.Fields , boardIndex, targetTime , true);
			}	
		}
		
		private void HitLayer (LayerId layer, int boardIndex, float targetTime, bool destroy)
		{
			Entity entity = board.GetItemAt (layer, boardIndex);
			hitItem.Dispatch (entity, destroy);
		}
	}
}
