/*
 * Fires a boost of rockets at board cells, choosing targets by what the level's objectives still
 * need. Execute checks placement, creates the boost item entity, and runs ProcessBoost.
 * ProcessBoost fills two candidate lists: _hitableIndices for objective targets and
 * _lowPriorityHitableIndices for fallbacks. It then drops cells that stop destruction, and
 * HitItems trims the candidates to the skill's hit count. Each chosen cell is hit on all layers
 * and gets a rocket animation on the shared boost item. The two lists are instance state, so every
 * call clears them before collecting.
 */
using System;
using UnityEngine;
using Alsanor.Utils;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateForceRocketCompanion : ActivateCompanion
	{
		/// <summary>
		/// Primary targets: cells that serve an objective directly, such as goal-colored items,
		/// keys for locked goals, and destructible blockers below treasure or droppable items.
		/// </summary>
		List<int> _hitableIndices = new List<int> ();
		/// <summary>
		/// Fallback targets, used only when the primary list holds fewer cells than the hit count.
		/// </summary>
		List<int> _lowPriorityHitableIndices = new List<int> ();

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public IGamePhases gamePhases { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public HitAllLayersHelper hitAllLayers { get; set; }

		[Inject]
		public ISkillDic skillDic { get; set; }

		[Inject]
		public HitBossHelper hitBoss { get; set; }

		[Inject]
		public IEntityCache cache { get; set; }

		/// <summary>
		/// Does nothing unless CanPlaceSpecial accepts the activated cell. The boost item must
		/// exist before ProcessBoost, because PlayAnimation attaches the rocket Appear events to
		/// companion.item.
		/// </summary>
		public override void Execute ()
		{
			if (CanPlaceSpecial(activatedIndex))
			{
				skillType = CompanionTypeId.S_ActivateForceRocket_5;

				companion.item = cache.CreateEntity();
				itemFactory.InitBoostItem_5(companion.item);

				ActivatedCompanion ();
				ProcessBoost ();
				gamePhases.Enter (PhaseType.RenderBoostAnimation);
			}
		}

		/// <summary>
		/// Collects and filters candidates in a fixed order, then fires. RemoveStopDestroyingIndex
		/// must run after every Collect step so that no collected cell escapes the filter.
		/// </summary>
		protected void ProcessBoost()
		{
			_hitableIndices.Clear ();
			_lowPriorityHitableIndices.Clear ();

			IDictionary<ColorId, int> objectiveColors = objectives.colors;
			IDictionary<ItemTypeId, int> objectiveTypes = objectives.types;


			// Either collector may be skipped. Treasure boxes are always considered.
			if (objectiveColors.Count > 0)
			{
				CollectIndicesForColorObjectives(objectiveColors);
			}
            if (objectiveTypes.Count > 0)
            {
                CollectIndicesForTypesObjectives(objectiveTypes);
            }

			CollectTreasureDropingItem();
            
            RemoveStopDestroyingIndex();
			
			// The skill's param_1 is the number of rockets fired.
			ISkill skill = skillDic.getSkillByID(companion.skillID);
			int hitCount = skill.param_1;
			HitItems(hitCount);
		}

		/// <summary>
		/// Rebuilds both lists without cells that itemHelper reports as stop-destroying. It
		/// replaces the fields with new lists and does not edit them in place.
		/// </summary>
		private void RemoveStopDestroyingIndex()
		{
			List<int> hitableIndices = new List<int>();
			List<int> lowPriorityHitableIndices = new List<int>();

			int index = 0;
			for (int i = 0; _hitableIndices != null && i < _hitableIndices.Count; i++)
			{
				index = _hitableIndices [i];
				if (!itemHelper.IsStopDestroying (index)){
					hitableIndices.Add (index);
				}
			}

			for (int i = 0; _lowPriorityHitableIndices != null &&  i < _lowPriorityHitableIndices.Count; i++)
			{
				index = _lowPriorityHitableIndices [i];
				if (!itemHelper.IsStopDestroying (index))
				{
					lowPriorityHitableIndices.Add (index);
				}
			}
			
			_hitableIndices = hitableIndices;
			_lowPriorityHitableIndices = lowPriorityHitableIndices;
		}

		/// <summary>
		/// Treats every treasure box like a droppable item: the cells beneath it are added as
		/// targets.
		/// </summary>
		private void  CollectTreasureDropingItem()
		{
			List<int> treasureBoxs = board.FindItemIndicesWithComponent (LayerId.Items, CId.TreasrureBoxID);
			for (int i = 0; i < treasureBoxs.Count; i++)
			{
				CollectIndicesForDroppable (treasureBoxs [i]);
			}
		}

		/// <summary>
		/// Last-resort pool for HitItems: every cell whose item has a color.
		/// </summary>
		private List<int> CollectIndicesForColor()
		{
			List<int> colorIndices = new List<int>();
			for (int i = 0; i < board.count; i++)
			{
				Entity item = board.GetItemAt (LayerId.Items, i);
				if (item.HasComponent (CId.ItemColor))
				{
					colorIndices.Add (i);
				}
			}

			return colorIndices;
		}


		/// <summary>
		/// First groups the board's colored item indices by color. Then, for each color in each
		/// color winning condition, it adds a shuffled slice sized by the amount still missing.
		/// </summary>
		private void CollectIndicesForColorObjectives(IDictionary<ColorId, int> objectiveColors)
		{
			Dictionary<ColorId, IList<int>> itemColors = new Dictionary<ColorId, IList<int>> ();
			//collect colors
			for (int i = 0; i < board.count; i++)
			{
				Entity item = board.GetItemAt (LayerId.Items, i);
				if (item.HasComponent (CId.ItemColor))
				{
					ColorId color = item.GetComponent<ItemColor> (CId.ItemColor).id;
					IList<int> indices;
					if (!itemColors.TryGetValue (color, out indices))
					{
						indices = itemColors [color] = new List<int> ();
					}

					indices.Add (i);
				}
			}

			int conditionIndex;
			int branchCount;

			for(conditionIndex = 0,  branchCount = level.colorWinningConditions.Count; conditionIndex < branchCount; conditionIndex++)
			{
				ColorWinningCondition condition = level.colorWinningConditions[conditionIndex];
				IList<ColorId> colors = condition.colors;
				for(int i = 0, max = colors.Count; i < max; i++)
				{
					ColorId color = colors[i];
					IList<int> indices;
					if (itemColors.TryGetValue (color, out indices))
					{
						indices.Shuffle<int> ();
						int curGoal = condition.amount;
						int found = objectiveColors [color];
						// Example: amount 10 with 7 found gives leftGoal 3, so at most 3 cells of
						// that color are added. If found already meets the amount, count is zero
						// or less and the loop adds nothing.
						int leftGoal = curGoal - found;
						int count = Mathf.Min (indices.Count, leftGoal);
						for(int j = 0; j < count; j++)
						{
							int index = indices [j];
							_hitableIndices.Add (index);
						}
					}
				}
			}
		}

        /// <summary>
        /// For each type goal not yet met, targets cells of that type. Wheels get separate
        /// handling. A locked goal cell redirects to every key on the board, and a droppable type
        /// redirects to the cells beneath it.
        /// </summary>
        private void CollectIndicesForTypesObjectives(IDictionary<ItemTypeId, int> types)
        {
            IDictionary<ItemTypeId, int> conditions = level.typeWinningConditions;

            foreach (KeyValuePair<ItemTypeId, int> condition in conditions) 
            {
                ItemTypeId type = condition.Key;
                // The round can raise the goal. curCount stays 0 when the type has no entry in
                // types.
                int goal = condition.Value + round.GetExtraWinningCondition(type);
                int curCount = 0;
                types.TryGetValue(type, out curCount);

                if (curCount >= goal)
                {
                    continue;
                }

                if (type == ItemTypeId.Wheel)
                {
                    CollectAlternativeTargets();
                    continue;
                }
                    
                List<int> indices = itemHelper.GetIndices(type);
                bool droppable = itemHelper.IsDroppable(type);
                // Example: goal 5 with 2 collected gives at most 3 of the type's indices, taken in
                // the order GetIndices returns them.
                int indicesCount = Mathf.Min(indices.Count, goal - curCount);

                for (int j = 0; j < indicesCount; j++)
                {
                    int index = indices[j];
                    Entity cover = board.GetItemAt(LayerId.Covers, index);
                    // A lock on the covers layer means the cell itself is not targeted. All keys
                    // are added instead, once each.
                    if (cover.HasComponent(CId.Lock))
                    {
                        List<int> keysIndices = board.FindItemIndicesWithComponent(LayerId.Items, CId.Key);
                        for(int i = 0; i < keysIndices.Count; ++i)
                        {
                            int keyIndex = keysIndices[i];
                            if( !_hitableIndices.Contains( keyIndex ) )
                            {
                                _hitableIndices.Add(keyIndex);
                            }
                        }
                        continue;
                    }
                    
                    if (true == droppable){
                        CollectIndicesForDroppable(index);
                        continue;
                    }

                    if (!_hitableIndices.Contains( index ) ){
                        _hitableIndices.Add(index);
                        continue;
                    }
                }
            }
        }


		/// <summary>
		/// Scans every cell. Cells holding an AlternativeHailstormTarget entity on any layer become
		/// primary targets. Otherwise, a dissolvable colored item on the items layer makes the cell
		/// a fallback.
		/// </summary>
		private void CollectAlternativeTargets()
        {
            foreach (var index in board.allIndices)
            {
                IList<Entity> items = board.GetItemsAt(index);
                bool wheelEntityFound = false;
                foreach (var item in items)
                {
                    if (item.HasComponent(CId.AlternativeHailstormTarget))
                    {
                        _hitableIndices.Add(index);
                        wheelEntityFound = true;
                        break;
                    }
                }

                if (!wheelEntityFound)
                {
                    Entity itemEntity = items[(int)LayerId.Items];
                    if (itemEntity.HasComponent(CId.Dissolvable) && itemEntity.HasComponent(CId.ItemColor))
                    {
                        _lowPriorityHitableIndices.Add(index);
                    }
                }
            }
        }

		/// <summary>
		/// Walks the column from the row below droppableIndex to the board's last row, using
		/// increasing grid y. Destructible blockers become primary targets. Other items with
		/// hitpoints become fallbacks, unless they carry CanExploding. Each cell is added at most
		/// once per list.
		/// </summary>
		void CollectIndicesForDroppable(int droppableIndex)
		{
			int x = board.GetGridX (droppableIndex);
			int y = board.GetGridY (droppableIndex);

			for (int i = y + 1; i < board.height; i++)
			{
				int index = board.GetIndex (x, i);
				Entity item = board.GetItemAt (LayerId.Items,index);

				if (itemHelper.IsDestructableBlocker(index) && !_hitableIndices.Contains(index))
				{
					_hitableIndices.Add (index);
				}
				else if (item != null && item.HasComponent (CId.Hitpoints) && !_lowPriorityHitableIndices.Contains(index)
					&& !item.HasComponent(CId.CanExploding))
				{
					_lowPriorityHitableIndices.Add (index);
				}
			}
		}

		/// <summary>
		/// Pads the shuffled primary list in stages until it reaches hitCount: first fallbacks,
		/// then all colored cells, then any item with hitpoints that is not yet listed. Each stage
		/// is shuffled before it is appended, so earlier stages keep priority. The list is then cut
		/// to hitCount.
		/// </summary>
		private void HitItems(int hitCount)
		{
			_hitableIndices.Shuffle<int> ();
			if (_hitableIndices.Count < hitCount)
			{
				_lowPriorityHitableIndices.Shuffle <int>();
				_hitableIndices.AddRange (_lowPriorityHitableIndices);
			}

			//add from Block color if below targetCount
			if (_hitableIndices.Count < hitCount)
			{
				List<int> colorIndices = CollectIndicesForColor();
				colorIndices.Shuffle<int> ();
				_hitableIndices.AddRange (colorIndices);
			}

			//take items if below the targetCount
			if (_hitableIndices.Count < hitCount)
			{
				List<int> items = new List<int> ();
				for (int i = 0; i < board.count; i++)
				{
					Entity item = board.GetItemAt (LayerId.Items, i);
					if (item.HasComponent (CId.Hitpoints) && !_hitableIndices.Contains (i))
					{
						items.Add (i);
					}
				}
				items.Shuffle<int> ();
				_hitableIndices.AddRange (items);
			}

			if (_hitableIndices.Count > hitCount)
			{
				_hitableIndices.RemoveRange (hitCount, _hitableIndices.Count - hitCount);
			}

			// Sorting by board index sets the rocket order. The i-th sorted cell gets the i-th
			// animation delay, so rockets are staggered by index, not by priority.
			_hitableIndices.Sort ();

			for (int i = 0; i < _hitableIndices.Count; i++)
			{
				int hitableIndex = _hitableIndices [i];
				hitAllLayers.Execute (hitableIndex);
				PlayAnimation (hitableIndex, i);
			}

			ISkill skill = skillDic.getSkillByID (companion.skillID);

			// The boss takes damage using the same final target list.
			hitBoss.Execute (_hitableIndices, skill.bossDamage, false);
		}

		/// <summary>
		/// Only delays an existing Activated event. The call has no effect if the item has no
		/// ItemEvents or no such event.
		/// </summary>
		void DelayActivate(Entity item, float delayTime)
		{
			ItemEvents events = item.GetComponent<ItemEvents> (CId.ItemEvents);
			if (events != null)
			{
				ItemEvents.Event activeEvent = events.GetEventByID (ItemEventId.Activated);
				if (activeEvent != null)
				{
					activeEvent.delay = delayTime;
				}
			}
		}

		/// <summary>
		/// Queues one rocket on the boost item and schedules the target's reaction for when the
		/// rocket lands.
		/// </summary>
		void PlayAnimation(int targetIndex, int count)
		{
			Vector3 targetPosition = board.GetScreenPos (targetIndex);
			ItemEvents itemEvents = companion.item.EnsureComponent<ItemEvents> (CId.ItemEvents);
			ItemEvents.Event appearEvent = new ItemEvents.Event () {
				id = ItemEventId.Appear,
				delay = 0.5f + count * 0.16f
			};

			appearEvent.options.Add ("targetPosition", targetPosition);
			appearEvent.options.Add ("type", ProjectileType.Rocket);
			appearEvent.options.Add ("targetDepth", targetIndex);

			itemEvents.events.Add (appearEvent);

			Entity targetEntity = board.GetItemAt (LayerId.Items, targetIndex);

			// Landing time is the Appear delay plus 1.6 s. For count 2, that is 0.82 + 1.6 = 2.42
			// s.
			float hitDelay = 0.5f + count * 0.16f + 1.6f;

			// An already activated target keeps its own Activated event, which is pushed back to
			// the landing time. Any other target gets a new Hit event.
			if (targetEntity.HasComponent (CId.Activated))
			{
				DelayActivate (targetEntity, hitDelay);
			} 
			else
			{
				itemEvents = targetEntity.EnsureComponent<ItemEvents> (CId.ItemEvents);
				ItemEvents.Event hitEvent = new ItemEvents.Event ()
				{
					id = ItemEventId.Hit,
					delay = hitDelay
				};
				itemEvents.events.Add (hitEvent);
			}

		}


		/// <summary>
		/// Skills with selection above zero need the chosen cell to hold a colored, non-climbing
		/// item, with no swap-blocking entity on any layer. Other skills reject only blocking or
		/// glued cells.
		/// </summary>
		protected virtual bool CanPlaceSpecial(int index){

			int skillId = companion.skillID;

			ISkill skill = skillDic.getSkillByID (skillId);

			if ( skill.selection > 0 )
			{
				IList<Entity> items = board.GetItemsAt (index);
				bool blocking = false, canPlace = false;

				foreach (Entity item in items) 
				{
					blocking |= item.HasComponent (CId.SwapBlocking);
					canPlace |= item.HasComponent (CId.ItemColor) && !item.HasComponent(CId.Climbing);
				}
				
				return !blocking && canPlace;
			}
			else
			{
				if (itemHelper.IsBlockingOrGlue(index))
				{
					return false;
				}
				
				return true;
			}
		}
	}
}
