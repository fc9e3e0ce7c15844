/*
 * Turns a shot into hits on board items. ShootingSystem holds the hit pipeline. Shoot hits the
 * boss, the source cell and every affected cell. Each cell goes through CollectHittableItems,
 * which walks the cell's item stack and stops at a blocking item, and then through HitItem, which
 * puts activation, damage or trigger components and events on the entity. StarShootingSystem
 * processes activated star-shooting items: it gathers cells along three lines through the item,
 * calls Shoot, staggers delays by distance, and queues the item's own activation event and sound.
 */
using Entitas;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public abstract class ShootingSystem : Hex4System
	{
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public AnimationHelper animationHelper { get; set; }
        		
		[Inject]
		public HitBossHelper hitBoss { get; set; }

		[Inject]
		public IRound round { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerGame { get; set; }
        
        [Inject]
        public IItemHelper itemHelper { get; set; }
		
		/// <summary>
		/// Updates the bomb flag first. It then hits the boss with the whole affected list, hits
		/// the origin cell unless hitOriginalPosition is false, and finally hits each affected cell
		/// as collateral, which may become a delayed trigger instead.
		/// </summary>
		protected void Shoot(int index, IList<int> affectedIndices, bool hitOriginalPosition = true)
		{
            passiveSkillDataPerGame.UpdateBombFlag();

            hitBoss.Execute(affectedIndices, affectedIndices.Count, true, 0);
            if (hitOriginalPosition)
			{				
				HitAllLayers(index, false);
			}
			for (int i = 0; i < affectedIndices.Count; i++)
			{
				int affectedIndex = affectedIndices[i];
				HitCollateralAllLayers(affectedIndex, false);
			}
		}

        public void HitCollateralAllLayers(int index, bool destroy)
        {
			IList<Entity> items = CollectHittableItems (index, destroy);
				for (int i = 0; i < items.Count; i++) {
					Entity item = items [i];
					HitCollateral (item, destroy);
				}
        }

        /// <summary>
        /// An item with CollateralDelay takes no damage now. It gets a Triggered event with its
        /// base delay, a Triggered marker, and is kept from auto-merging. Every other item takes a
        /// normal hit.
        /// </summary>
        protected void HitCollateral(Entity item, bool destroy)
        {
            if (item.HasComponent(CId.CollateralDelay))
            {
                ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event e = new ItemEvents.Event { id = ItemEventId.Triggered };
                e.AddBaseDelay(item);
                events.events.Add(e);              
                
                item.EnsureComponent(CId.Triggered);
                item.PreventComponent(CId.AutoMerging);
            }
            else
            {
                Hit(item, destroy); 
            }
        }
		
		public void HitAllLayers(int index, bool destroy)
		{
			IList<Entity> items = CollectHittableItems(index, destroy);
			for (int i = 0; i < items.Count; i++) 
			{
				Entity item = items[i];
				Hit(item, destroy);
			}
		}

		protected void Hit(Entity item, bool destroy)
		{
			HitItem(item, destroy);
		}
				
		public void HitItem(Entity item, bool destroy)
		{           
            PlaySound sound = item.GetComponent<PlaySound>(CId.PlaySoundAtLayerHit);
            if (sound != null && sound.audioId > 0)
            {
                ModelInstance.Instance.audioService.Play(sound.audioId, 0.26f, true);
            }

			// An activate-once item activates only on its first hit. The pending marker is removed
			// and Activated is added, so later hits fall through to the damage branch if the item
			// has hitpoints.
			if (item.HasComponent(CId.ActivateOnceOnHit) && item.HasComponent (CId.ToActivateOnceOnHit) && !item.HasComponent(CId.Activated))
			{
				ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
				ItemEvents.Event e = new ItemEvents.Event { id = ItemEventId.Activated };
                events.events.Add(e);

				item.RemoveComponent(CId.ToActivateOnceOnHit);
                item.EnsureComponent<Activated>(CId.Activated);

                var type = item.GetComponent<ItemType>(CId.ItemType);
            }
			else if (item.HasComponent(CId.Hitpoints))
            {
                var damage = item.EnsureComponent<Damage>(CId.Damage);
				// Hits in one pass add up. Destroy is OR-ed in, so a single destroying hit is
				// enough.
				damage.damageCount++;
                damage.destroy |= destroy;
            }

            // Runs apart from the branches above, so one hit can both damage and trigger an item.
            if (item.HasComponent(CId.TriggerWhenHit))
            {
                ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event e = new ItemEvents.Event { id = ItemEventId.Triggered };
                e.AddBaseDelay(item);
				events.events.Add(e);

                item.EnsureComponent(CId.Triggered);
            }
        }


		/// <summary>
		/// Walks the cell's items from the end of the list back to the start. A normal hit includes
		/// the HitStopping item and stops there. A destroying hit that meets a DestroyStopping item
		/// returns an empty list. Example: items [A, B, C] with B hit-stopping give [C, B].
		/// </summary>
		private IList<Entity> CollectHittableItems(int index, bool destroy)
        {
            List<Entity> hittableItems = new List<Entity>();
			IList<Entity> itemsAtIndex = board.GetItemsAt(index);
			for (int i = itemsAtIndex.Count - 1; i >= 0; i--)
			{
				Entity item = itemsAtIndex[i];
				hittableItems.Add(item);
				
                if (destroy)
                {
					if (item.HasComponent(CId.DestroyStopping))
                    {
						hittableItems.Clear();
						break;
                    }
                }
				else if (item.HasComponent(CId.HitStopping))
				{
					break;
				}			
			}
            return hittableItems;
        }

		protected int GetDirection(int index, int fromIndex)
		{
			return board.GetDirection(fromIndex, index);
		}

		/// <summary>
		/// Collects the line through start in both directions into the shared dictionary. Only the
		/// forward pass may let the start item block the collection.
		/// </summary>
		protected void CollectIndices(int start, int direction, Dictionary<int, int> indices, bool startItemCanBlockForwardCollection = false)
		{
			board.CollectInDirection(start, direction, indices, startItemCanBlockForwardCollection);					
			int opposite = BoardNeighbors.OPPOSITE_OF(direction);
			board.CollectInDirection(start, opposite, indices, false);
		}

        /// <summary>
        /// Gives the item blocking this line a base delay that matches when the shot reaches it. A
        /// block index of 0 or less counts as no block.
        /// </summary>
        protected void AddBlockDirectionEffect(int index, int direction)
        {
			int blockIndex = board.BlockIndexOnDirection (index, direction, false);
			if (blockIndex > 0) {
				float delay = board.GetDistance (index, blockIndex) * settings.bulletAnimationDelay;
				Entity blockItem = board.GetItemAt (LayerId.Items, blockIndex);
				Delay d = blockItem.EnsureComponent<Delay> (CId.ItemEventsBaseDelay);
				d.delay = delay;
			}          
        }

        /// <summary>
        /// Stores the blocked directions under one of three option keys chosen by offset. Any other
        /// offset stores nothing.
        /// </summary>
        protected void AddExcludeDirs(ItemEvents.Event itemEvent, int index, int direction, int offset = 0)
        {
            var dirs = new List<int>();
            board.AddBlockDirs(index, direction, dirs);
            if (offset == 0)
            {
                itemEvent.options["ex_direction"] = dirs;
            }
            else if (offset == -1)
            {
                itemEvent.options["ex_direction_m_1"] = dirs;
            }
            else if (offset == 1)
            {
                itemEvent.options["ex_direction_p_1"] = dirs;
            }
        }
	}

	public class StarShootingSystem : ShootingSystem
	{
        [Inject]
        public IPassiveSkillDataPerRound_Game passiveSkillDataPerRound_Game { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        protected override int[] GetTypeIds()
		{
            return new int[] { CId.BoardPosition, CId.StarShooting, CId.Activated };
		}

        /// <summary>
        /// Removing StarShooting takes the item out of this system's match. A stone bomb gets the
        /// component back and is counted toward objectives. At the end a stone bomb also loses
        /// Damage and Activated, so it is not destroyed here.
        /// </summary>
        protected override void Process(Entity item)
		{
            item.RemoveComponent(CId.StarShooting);  

            //stone bomb
            if(itemHelper.IsStoneBomb(item))
            {
                item.AddComponent(CId.StarShooting);

                var type = item.GetComponent<ItemType>(CId.ItemType);
                objectives.AddType(type.id, 1);
            }

			int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
			Dictionary<int, int> affectedIndexes = new Dictionary<int, int>();

			// Directions 0, 1 and 2, each collected forward and in its opposite, give three lines
			// through the item. A cell shared by two lines appears once, because cells are
			// dictionary keys.
			for (int direction = 0; direction < 3; direction++)
			{
				CollectIndices(index, direction, affectedIndexes, false);
				AddBlockDirectionEffect(index, direction);
			}

			List<int> targetIndexes = new List<int>(affectedIndexes.Keys);

			//delay after parent event
			float parentDelay = 0;
			// A star set off by an earlier event starts its own effects after that event's delay.
			if (item.HasComponent(CId.ItemEventsBaseDelay))
			{
				parentDelay = item.GetComponent<Delay>(CId.ItemEventsBaseDelay).delay;
			}

			Shoot(index, targetIndexes);

			animationHelper.AddItemEventDelay(index, targetIndexes, settings.bulletAnimationDelay, parentDelay);

			ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event e = new ItemEvents.Event { id = ItemEventId.Activated };
			e.options["directions"] = new int[] { BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH, BoardNeighbors.NORTH_EAST };
			e.delay = parentDelay;

            List<int> exDirs = new List<int>();
            board.AddBlockDirs(index, BoardNeighbors.NORTH_WEST, exDirs);
            board.AddBlockDirs(index, BoardNeighbors.NORTH_EAST, exDirs);
            board.AddBlockDirs(index, BoardNeighbors.NORTH, exDirs);
            e.options["ex_direction"] = exDirs;

            events.events.Add(e);

			PlaySound sound = item.AddComponent<PlaySound>(CId.PlaySound);
			sound.audioId = AudioId.BulletStar;
			sound.delay = parentDelay;

            // The star destroys itself after it shoots.
            item.EnsureComponent<Damage>(CId.Damage).destroy = true;

            //stone bomb
            if (itemHelper.IsStoneBomb(item))
            {
                item.RemoveComponent(CId.Damage);
                item.RemoveComponent(CId.Activated);
            }           

            //Companion - Mole combo
            if (item.HasComponent(CId.Companion_Skill_Add))
            {
                // The companion flag is updated once, because the marker is removed right after.
                passiveSkillDataPerRound_Game.UpdateCompanionFlag();
                item.RemoveComponent(CId.Companion_Skill_Add);
            }
        }
	}
}
