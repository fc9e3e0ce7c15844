/*
 * Replaces a removed entity at index with an item drawn from the level's spawning set.
 * GetSpawningItem picks an entry by accumulated probability, and Execute builds it by type code.
 * The options are gems under a caged or tape cover, an empty item over a creator field, a cannon
 * gem, a climber, or any other type through InitItemSignal. The removed entity supplies the colour
 * and its ItemEventsBaseDelay, which AddDelay turns into a delayed view. Every created cover,
 * field or item gets a RegisterObjective of amount 0.
 */
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class SpawnItem : Command
	{
		/// <summary>
		/// Board index of the slot to fill.
		/// </summary>
		[Inject]
		public int index { get; set; }

		/// <summary>
		/// The entity being replaced. Inside Execute the local item is the chosen spawn entry, so
		/// this.item is used to reach this entity.
		/// </summary>
		[Inject]
		public Entity item { get; set; }

		[Inject]
		public IEntityCache repo { get; set; }

		[Inject]
		public InitItemSignal initItem { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IGameConfig gameConfig { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public IRound round { get; set; }

		override public void Execute()
		{
			var spawingSet = gameConfig.GetSpawiningSet(level.spawningSetName);

			// Nothing happens without a spawning set, or with an empty one.
			if (spawingSet != null && spawingSet.items.Count > 0)
			{
				var item = GetSpawningItem(spawingSet);

				if (item != null)
				{
					Delay delayComponent = this.item.GetComponent(CId.ItemEventsBaseDelay) as Delay;

					// The colour-taking branches read ItemColor from the replaced entity, so it
					// must carry one.
					if (item.type == "#")
					{
						var newItem = repo.CreateEntity();
						itemFactory.InitNormalGem(newItem, index, (this.item.GetComponent(CId.ItemColor) as ItemColor).id);
						AddDelay(newItem, delayComponent);
						board.SetItemAt(LayerId.Items, newItem, index);

                        Entity newCover = repo.CreateEntity();
						var onlyOnce = false;
						// The cover goes on the Covers layer with the entry's hitpoints, above a
						// gem in the replaced entity's colour.
						itemFactory.InitCagedCover(newCover, index, onlyOnce, item.hitpoints, string.Empty);
                        AddDelay(newCover, delayComponent);
						board.SetItemAt(LayerId.Covers, newCover, index);
                        
                        // The new piece's objective starts at 0, whereas RemoveAndScoreItemHelper
                        // raises a removed item's amount to at least 1.
                        var registerCage = newCover.AddComponent<RegisterObjective>(CId.RegisterObjective);
                        registerCage.amount = 0;
					}
					else if (item.type == "J")
					{
						var newItem = repo.CreateEntity();
						itemFactory.InitNormalGem(newItem, index, (this.item.GetComponent(CId.ItemColor) as ItemColor).id);
						AddDelay(newItem, delayComponent);
						board.SetItemAt(LayerId.Items, newItem, index);

                        Entity newCover = repo.CreateEntity();
						var onlyOnce = false;
						itemFactory.InitTapeCover(newCover, index, onlyOnce, item.hitpoints, string.Empty);
						AddDelay(newCover, delayComponent);
						board.SetItemAt(LayerId.Covers, newCover, index);

						var registerCage = newCover.AddComponent<RegisterObjective>(CId.RegisterObjective);
						registerCage.amount = 0;
					}
					else if (item.type == "CC")
					{
						var newItem = repo.CreateEntity();
						itemFactory.InitEmptyItem(newItem, index, LayerId.Items);
						AddDelay(newItem, delayComponent);
						board.SetItemAt(LayerId.Items, newItem, index);

                        // The existing field entity is re-initialised in place, so it is not set
                        // on the board again.
                        var newField = board.GetItemAt(LayerId.Fields, index);	
						itemFactory.InitCreatorFields(newField, index, false, item.hitpoints);
						AddDelay(newField, delayComponent);
                        
                        var registerCage = newField.AddComponent<RegisterObjective>(CId.RegisterObjective);
                        registerCage.amount = 0;
					}
					else if (item.type == "g")
					{
						var newItem = repo.CreateEntity();
						// The final argument 7 is passed unchanged to InitCannonGem.
						itemFactory.InitCannonGem(
							newItem,
							index,
							(this.item.GetComponent(CId.ItemColor) as ItemColor).id,
							7
						);
						AddDelay(newItem, delayComponent);
						board.SetItemAt(LayerId.Items, newItem, index);

                        var registerCage = newItem.AddComponent<RegisterObjective>(CId.RegisterObjective);
                        registerCage.amount = 0;
					}
					else if (item.type == "c")
					{
						var newItem = repo.CreateEntity();
						itemFactory.InitClimber(newItem, index, (this.item.GetComponent(CId.ItemColor) as ItemColor).id);
						AddDelay(newItem, delayComponent);
						board.SetItemAt(LayerId.Items, newItem, index);

                        var registerCage = newItem.AddComponent<RegisterObjective>(CId.RegisterObjective);
                        registerCage.amount = 0;
					}
					else
					{
						var newItem = repo.CreateEntity();
						// All other type codes go through InitItemSignal with the entry's
						// hitpoints, not with values from level data.
						initItem.Dispatch(newItem, item.type, index,
							new InitItemOptionsVO() { hitpoints = item.hitpoints, initFromLevelData = false }
						);
						AddDelay(newItem, delayComponent);
						board.SetItemAt(LayerId.Items, newItem, index);

                        var registerCage = newItem.AddComponent<RegisterObjective>(CId.RegisterObjective);
                        registerCage.amount = 0;
					}
				}
			}
		}

		/// <summary>
		/// Only a positive delay changes anything: AddItemView is replaced by DelayedAddItemView
		/// counting down from that delay. A null component or a delay of 0 leaves the view to
		/// appear as usual.
		/// </summary>
		private static void AddDelay(Entity item, Delay delayComponent)
		{
			if (delayComponent != null && delayComponent.delay > 0)
			{
				item.RemoveComponent(CId.AddItemView);
				var delayAddItemViewComponent = item.AddComponent<DelayedAddItemView>(CId.DelayedAddItemView);
				delayAddItemViewComponent.timeLeft = delayComponent.delay;
			}
		}

		/// <summary>
		/// Walks the cumulative bounds in order and takes the first one above the draw: with bounds
		/// 10, 30, 100, a draw of 25 picks the second entry. The last entry's bound sets the draw
		/// range, so entries must be in ascending accumulatedProbability.
		/// </summary>
		private static GameConfig.SpawingItem GetSpawningItem(GameConfig.SpawingSet spawningSet)
		{
			var lastSpawingItemAccumulatedProbability = spawningSet.items[spawningSet.items.Count - 1].accumulatedProbability;
			var random = SeededRandom.NextInt(lastSpawingItemAccumulatedProbability);
			GameConfig.SpawingItem originSpawingItem = null;

			foreach (var spawningItem in spawningSet.items)
			{
				if (random < spawningItem.accumulatedProbability)
				{
					originSpawingItem = spawningItem;
					break;
				}
			}

			return originSpawingItem;
		}
	}
}
