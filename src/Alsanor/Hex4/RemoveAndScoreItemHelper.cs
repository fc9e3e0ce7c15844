/*
 * Takes an entity off the board and marks it for removal and scoring. Execute either hands the
 * slot to a spawn signal, when asked and the item carries SpawnItem, or puts a replacement entity
 * at the same index and layer. It then tags the old entity with ToBeRemoved, with
 * RegisterObjective and, unless prevented, with ToBeScored. When removeView is set, it also
 * detaches the view, raises a dissolve event if one is registered, and removes the view after the
 * DelayDestroy delay.
 */
using Entitas;
using calmefen.Base;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class RemoveAndScoreItemHelper
	{
		[Inject]
		public IEntityCache repo { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public SpawnItemSignal spawnItemSignal { get; set; }

		[Inject]
		public CustomSpawnItemSignal customSpawnItemSignal { get; set; }

		[Inject]
		public AnimationHelper animationHelper { get; set; }

		[Inject]
		public IRound round { get; set; }		

		/// <summary>
		/// removeView detaches and destroys the view. spawnItem lets an entity carrying SpawnItem
		/// be replaced through a spawn signal instead of a placeholder.
		/// </summary>
		public class Options
		{
			public bool removeView;
			public bool spawnItem;
		}

		public void Execute(Entity item, Options options)
		{
			var boardPosition = item.GetComponent(CId.BoardPosition) as BoardPosition;
			var i = boardPosition.index;
			var layerId = boardPosition.layerId;

			// On this path this method sets nothing on the board itself.
			if (options.spawnItem && item.HasComponent(CId.SpawnItem))
			{
				var itemType = item.GetComponent(CId.ItemType) as ItemType;
				if (itemType.id == ItemTypeId.Question)
				{
					// SpawnItem reads ItemEventsBaseDelay from the entity it is given and, when
					// that delay is above 0, holds back the new item's view by it.
					var delay = item.EnsureComponent(CId.ItemEventsBaseDelay) as Delay;
					delay.delay = 0.6f;
				}

				if (item.HasComponent(CId.SpawnSet))
				{
					var itemSpawnSet = item.GetComponent(CId.SpawnSet) as SpawnSet;
					var spawnSetName = itemSpawnSet.spawnSetName;
					customSpawnItemSignal.Dispatch(i, item, spawnSetName);	
				}
				else
				{
					spawnItemSignal.Dispatch(i, item);
				}
			}
			else
			{
				var newItem = repo.CreateEntity();
	
				// The placeholder depends on the layer: Items get an empty item, Fields get a
				// normal field, and any other layer gets a None item.
				if (layerId == LayerId.Items)
				{
					itemFactory.InitEmptyItem(newItem, i, layerId);
				}
				else if(layerId == LayerId.Fields)
				{
					itemFactory.InitNormalField(newItem, i);
	
					// A Normal or Window item standing on the removed field is reset to an empty
					// item in place.
					HandleContainedItem(i);
	
					var delayComponent = item.GetComponent(CId.ItemEventsBaseDelay) as Delay;
					var delay = delayComponent != null ? delayComponent.delay : 0;

					// The new field's view waits for the old field's event delay. It appears at
					// once when no delay exists, or for BackgroundField and Creator fields.
					newItem.RemoveComponent(CId.AddItemView);
					var itemType = item.GetComponent(CId.ItemType) as ItemType;
					if (itemType != null)
					{
						if (itemType.id == ItemTypeId.BackgroundField || itemType.id == ItemTypeId.Creator)
						{
							delay = 0;
						}
					}
					
					var delayedAddItemView = newItem.AddComponent<DelayedAddItemView>(CId.DelayedAddItemView);
					delayedAddItemView.timeLeft = delay;
					
				}
				else
				{
					itemFactory.InitNoneItem(newItem, i, layerId);
				}
			
				board.SetItemAt(layerId, newItem, i);
			}

			// Runs on both paths, so the old entity is flagged even when a spawn signal took over.
			item.PreventComponent(CId.Damage);                        
            item.EnsureComponent(CId.ToBeRemoved);

			var objective = item.EnsureComponent<RegisterObjective>(CId.RegisterObjective);
			// Raises the objective amount to at least 1 and keeps any larger amount already set.
			objective.amount = System.Math.Max(1, objective.amount);
			
			if (!item.HasComponent(CId.PreventScoring))
			{
				item.EnsureComponent<ToBeScored>(CId.ToBeScored);
			}

			if (options.removeView && item.HasComponent(CId.ViewComponent))
			{                
				item.PreventComponent(CId.AddItemView);
                    
				var viewComponent = item.RemoveComponent<ViewComponent>(CId.ViewComponent);

				if (viewComponent.view != null)
				{
				    if (item.HasComponent(CId.ItemType))
				    {
				        var itemTypeId = item.GetComponent(CId.ItemType) as ItemType;
				        if (EventManager.HasEventID<GamingEventArgs.DissolveGameItemArg>())
				        {
				            var itemType = itemTypeId.id;
				            var arg = new GamingEventArgs.DissolveGameItemArg();
				            arg.progress = round.progress;
				            arg.itemType = itemType;
				            var itemColor = item.GetComponent(CId.ItemColor) as ItemColor;
				            // Items without ItemColor report ColorId.None.
				            arg.colorId = (itemColor == null ? ColorId.None : itemColor.id);
				            arg.viewPosition = viewComponent.view.GetWorldPosition();
				            arg.creationIndex = item.creationIndex;
				            arg.delayTime = animationHelper.GetItemEventDelay(item);
				            EventManager.InvokeEvent(arg);
				        }
				    }
					// EnsureComponent creates DelayDestroy when absent, and Remove then uses that
					// component's default delay.
					var delay = item.EnsureComponent<Delay>(CId.DelayDestroy);					
					viewComponent.view.Remove(delay.delay);
				}				
			}
		}

		/// <summary>
		/// Only Normal and Window items are cleared; other items, and items without ItemType, stay
		/// as they are.
		/// </summary>
		private void HandleContainedItem(int index)
		{
			var item = board.GetItemAt(LayerId.Items, index);

			if (item.HasComponent(CId.ItemType))
			{
				if ((item.GetComponent(CId.ItemType) as ItemType).id == ItemTypeId.Normal ||
					(item.GetComponent(CId.ItemType) as ItemType).id == ItemTypeId.Window)
				{
					itemFactory.InitEmptyItem(item, index, LayerId.Items);
				}
			}
		}
	}
}
