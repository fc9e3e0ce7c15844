/*
 * Picks up to three board cells to hit, favouring cells that advance unfinished level objectives.
 * Color objectives contribute random cells of each needed color, capped at what is still to
 * collect. Type objectives contribute cells of the needed types; for droppable types they
 * contribute blockers in the cells above, and for Wheel the cells marked as alternative targets.
 * Weaker picks go to a low-priority list, which is used only when the main list falls short; after
 * that, any cell with hitpoints can fill the gap. The result is cut to three cells, each hit on
 * all layers with a 0.8 s event delay, and the same cells take boss damage from skill 102.
 */
using System;
using System.Collections.Generic;

using strange.extensions.signal.impl;
using Entitas;

using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class AcceptHailstormBoost : AcceptBoost
	{
		/// <summary>
		/// How many cells one hailstorm hits. HitItems trims or fills the chosen list to this size.
		/// </summary>
		private const int HIT_COUNT = 3;

		private List<int> _hitableIndices = new List<int>();
		private List<int> _lowPriorityHitableIndices = new List<int>();

		public AcceptHailstormBoost() { }

		[Inject]
		public IObjectives objectives { get; set; }
		[Inject]
		public ILevel level { get; set; }
		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public IItemHelper itemHelper { get; set; }

		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal { get; set; }
		[Inject]
		public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal { get; set; }

		[Inject]
		public HitBossHelper hitBoss { get; set; }
		[Inject]
		public ISkillDic skillDic { get; set; }

		[Inject]
		public HitAllLayersHelper hitAllLayersHelper { get; set; }
		[Inject]
		public AnimationHelper animationHelper { get; set; }

		protected override BoostType boostType
		{
			get { return BoostType.Hailstorm; }
		}

		protected override bool ProcessBoost()
		{
			// Both lists are cleared at the start, so picks never carry over from a previous run
			// of this command.
			_hitableIndices.Clear();
			_lowPriorityHitableIndices.Clear();

			IDictionary<ColorId, int> colors = objectives.colors;
			IDictionary<ItemTypeId, int> types = objectives.types;

			if (colors.Count > 0)
			{
				CollectIndicesForColorObjectives(colors);
			}

			if (types.Count > 0)
			{
				CollectIndicesForTypesObjectives(types);
			}

			HitItems(HIT_COUNT);
			return true;
		}

		private void CollectIndicesForColorObjectives(IDictionary<ColorId, int> objectiveColors)
		{
			Dictionary<ColorId, IList<int>> colorDict = new Dictionary<ColorId, IList<int>>();
			// Groups every Items-layer cell by color in one pass, so each objective color can then
			// look up its cells directly.
			for (int i = 0; i < board.count; i++)
			{
				Entity item = board.GetItemAt(LayerId.Items, i);
				if (item.HasComponent(CId.ItemColor))
				{
					ColorId colorId = item.GetComponent<ItemColor>(CId.ItemColor).id;

					IList<int> indices;
					if (!colorDict.TryGetValue(colorId, out indices))
					{
						indices = colorDict[colorId] = new List<int>();
					}

					indices.Add(i);
				}
			}

			for(int i=0, max = level.colorWinningConditions.Count; i < max; i++)
			{
				ColorWinningCondition condition = level.colorWinningConditions[i];
				for(int j=0, cMax = condition.colors.Count; j < cMax; j++)
				{
					ColorId cId = condition.colors[j];
					IList<int> indices;
					if (colorDict.TryGetValue(cId, out indices))
					{
						// Shuffling before taking the first len entries makes the chosen cells
						// random.
						indices.Shuffle();
						// Remaining for this color: condition amount minus the number already
						// collected. For example, an amount of 20 with 17 collected allows at most
						// 3 cells.
						int maxItems = condition.amount - objectiveColors[cId];
						int len = Math.Min(indices.Count, maxItems);
						for (int k=0; k < len; k++)
						{
							int index = indices[k];
							_hitableIndices.Add(index);
						}
					}
				}
			}
		}

		private void CollectIndicesForTypesObjectives(IDictionary<ItemTypeId, int> types)
		{
			foreach (KeyValuePair<ItemTypeId, int> kvp in level.typeWinningConditions)
			{
				ItemTypeId itemTypeId = kvp.Key;
				// The target adds any extra condition the round sets for this type. If types has
				// no entry for it, TryGetValue leaves collected at 0.
				int lvlAmount = kvp.Value + round.GetExtraWinningCondition(itemTypeId);
				int collected = 0;
				types.TryGetValue(itemTypeId, out collected);
				// Objectives that are already complete contribute no cells.
				if (collected >= lvlAmount)
				{
					continue;
				}

				//풍선 이벤트 추가로, Wheel이 풍선의 역할을 대신하게 됨.
				if (itemTypeId == ItemTypeId.Wheel)
				{
					CollectAlternativeTargets();
					continue;
				}

				List<int> itemIndices = itemHelper.GetIndices(itemTypeId);
				bool isDroppable = itemHelper.IsDroppable(itemTypeId);
				// Takes at most as many cells as are still needed. For example, a target of 5 with
				// 2 collected takes the first 3 indices.
				int len = Math.Min(itemIndices.Count, lvlAmount - collected);

				for (int i = 0; i < len; i++)
				{
					int itemIndex = itemIndices[i];
					if (isDroppable)
					{
						// A droppable item is not hit itself; the cells above it in its column are
						// collected instead.
						CollectIndicesForDroppable(itemIndex);
						continue;
					}
					else if (!_hitableIndices.Contains(itemIndex))
					{
						_hitableIndices.Add(itemIndex);
					}
				}
			}
		}

		private void CollectAlternativeTargets()
		{
			foreach (int index in board.allIndices)
			{
				IList<Entity> items = board.GetItemsAt(index);
				bool hit = false;
				foreach (Entity item in items)
				{
					if (item.HasComponent(CId.AlternativeHailstormTarget))
					{
						_hitableIndices.Add(index);
						hit = true;
						break;
					}
				}
				if (!hit)
				{
					// When the cell holds no alternative target, the entity at position 1 of its
					// stack is checked. If that entity is dissolvable and colored, the cell
					// becomes a low-priority pick.
					Entity topItem = items[1];
					if (topItem.HasComponent(CId.Dissolvable) && topItem.HasComponent(CId.ItemColor))
					{
						_lowPriorityHitableIndices.Add(index);
					}
				}
			}
		}

		private void CollectIndicesForDroppable(int droppableIndex)
		{
			int x = board.GetGridX(droppableIndex);
			int yfrom = board.GetGridY(droppableIndex) + 1;
			// Walks the droppable's column from the next row up to the last row of the board.
			for (int y = yfrom; y < board.height; y ++)
			{
				int indexAbove = board.GetIndex(x, y);
				Entity item = board.GetItemAt(LayerId.Items, indexAbove);

				// Destructible blockers become main picks, and other items with hitpoints become
				// low-priority picks. Both lists skip cells they already hold.
				if (itemHelper.IsDestructableBlocker(indexAbove) && !_hitableIndices.Contains(indexAbove))
				{
					_hitableIndices.Add(indexAbove);
				}
				else if (item != null)
				{
					if (item.HasComponent(CId.Hitpoints) && !_lowPriorityHitableIndices.Contains(indexAbove))
					{
						_lowPriorityHitableIndices.Add(indexAbove);
					}
				}
			}
		}

		private void HitItems(int hitCount)
		{
			_hitableIndices.Shuffle();

			// Low-priority cells are appended after the already shuffled main picks, so main picks
			// stay first when the list is trimmed.
			if (_hitableIndices.Count < hitCount)
			{
				_lowPriorityHitableIndices.Shuffle();
				_hitableIndices.AddRange(_lowPriorityHitableIndices);
			}

			// Last fallback: every Items-layer cell with hitpoints that has not been chosen yet,
			// in random order.
			if (_hitableIndices.Count < hitCount)
			{
				List<int> tmp = new List<int>();

				for (int i = 0; i < board.count; i++)
				{
					Entity item = board.GetItemAt(LayerId.Items, i);
					if (item.HasComponent(CId.Hitpoints) && !_hitableIndices.Contains(i))
					{
						tmp.Add(i);
					}
				}
				tmp.Shuffle();
				_hitableIndices.AddRange(tmp);
			}

			// Keeps the first hitCount entries. For example, 2 main picks plus 4 low-priority
			// picks make 6 entries; both main picks and one low-priority pick remain.
			if(_hitableIndices.Count > hitCount)
			{
				_hitableIndices.RemoveRange(hitCount, _hitableIndices.Count - hitCount);
			}

			for(int i = 0; i <_hitableIndices.Count; i++)
			{
				int index = _hitableIndices[i];
				hitAllLayersHelper.Execute(index);
				animationHelper.AddItemEventDelay(index, LayerId.Items, 0.8f);
				PlayAnimation(index, i);
			}

			ISkill skill = skillDic.getSkillByID(102);
			int bossDamage = skill.bossDamage;

			// The boss is hit with the same final list of cells that was just hit on the board.
			hitBoss.Execute(_hitableIndices, bossDamage, false);
			
			showCompanionAtPositionSignal.Dispatch(CharacterPosition.middle, 0f, null);
			setCompanionCharacterStateSignal.Dispatch(CharacterState.boost_launch, true);

			round.createPossibleMove = true;
		}

		private void PlayAnimation(int targetIndex, int count)
		{
		}
	}
}
