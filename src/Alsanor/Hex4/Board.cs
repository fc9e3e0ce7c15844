/*
 * Keeps a hex-style grid of width by height cells, indexed row-major as y * width + x, with one
 * entity slot per cell on every LayerId layer, and answers lookups, searches, neighbor walks and
 * grid-to-screen conversions over it. Init must run first: it sizes the index lists, builds the
 * screen-order sequences and allocates every layer filled with null. The three neighbor maps are
 * assigned from outside through their setters. Empty or out-of-range reads return one shared
 * placeholder entity instead of null, so most searches call HasComponent without null checks.
 * GetRandHitableIndices ranks cells by the level's remaining color and type objectives, tops them
 * up with low-priority and random Hitpoints cells, then caps and shuffles the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Entitas;
using calmefen;
using calmefen.Base;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class Board : IBoard
	{
		/// <summary>
		/// Added after the vertical flip in GetScreenY, moving every cell one unit down on screen.
		/// </summary>
		private const float SCREEN_Y_OFFSET = -1.0f;
		/// <summary>
		/// Horizontal screen distance between adjacent columns in GetScreenX;
		/// GetScreenPosOfDirection also uses it as the vertical step for north and south.
		/// </summary>
		private const float SCREEN_X_INTERVAL = 0.945f;

		/// <summary>
		/// Backs allNormalGemIndices. Init clears it, and FindRandomItemWithComponent draws its
		/// candidates from it.
		/// </summary>
		List<int> _allNormalGemIndices = new List<int>();

		/// <summary>
		/// One list per layer, each exactly count entries long after Init; a null entry means the
		/// cell is empty on that layer.
		/// </summary>
		IList<IList<Entity>> _layers = new List<IList<Entity>>();
		/// <summary>
		/// Shared placeholder returned for empty or out-of-range cells. Init gives it the None
		/// component, so callers can test components on it as on any item.
		/// </summary>
		Entity _nonItem = new Entity(CId.count);
		IList<LayerId> _layerIds = new List<LayerId>();
		/// <summary>
		/// Cache of FindItemIndicesWithComponent results, keyed by component id only.
		/// </summary>
		Dictionary<int, List<int>> _fixedItemList = new Dictionary<int, List<int>>();

		/// <summary>
		/// These are filled by injection. GetRandHitableIndices and its helpers read level,
		/// objectives, round and itemHelper, so injection must happen before those calls.
		/// </summary>
		[Inject] public ILevel level {get;set;}
		[Inject] public IObjectives objectives {get;set;}
		[Inject] public IRound round {get;set;}
		[Inject] public IItemHelper itemHelper {get;set;}

		//Util
		public List<int> GetRandHitableIndices()
		{
			// A cap of -1 means no cap: the low-priority cells and the random fill are always
			// added, and nothing is trimmed.
			return GetRandHitableIndices(-1, -1);
		}

		/// <summary>
		/// Builds the candidates in priority order: color targets, type targets, low-priority
		/// cells, then random Hitpoints cells. It trims to maxHitCount before the final shuffle, so
		/// the cap keeps the highest-priority cells. Example: cap 3 with two type targets and four
		/// low-priority cells gives 6 entries. That skips the random fill and trims to the two
		/// targets plus the first low-priority cell.
		/// </summary>
		public List<int> GetRandHitableIndices(int maxHitCount, int excludeIndex = -1)
		{
			List<int> hitableIndices = new List<int>();
			List<int> lowPriorityHitableIndices = new List<int>();

			IDictionary<ColorId, int> objectiveColors = objectives.colors;
			int colorObjectiveCount = objectiveColors.Count;

			IDictionary<ItemTypeId, int> types = objectives.types;
			int typesCount = types.Count;

			// only can pick what left for children for colors
			if (colorObjectiveCount > 0)
			{
				CollectIndicesForColorObjectives(objectiveColors, hitableIndices);
			}

			if(typesCount > 0)
			{
				CollectIndicesForTypesObjectives(types, hitableIndices, lowPriorityHitableIndices);
			}

			// Iterates over a copy because removing from hitableIndices while indexing it would
			// shift later entries and skip some. Remove drops only the first occurrence of a
			// duplicated index.
			List<int> tempHitableIndices = new List<int>(hitableIndices.ToArray());
			for(int i= 0; i < tempHitableIndices.Count; ++i)
			{
				if(itemHelper.IsStopDestroying(tempHitableIndices[i]) && !itemHelper.IsEmptyField(tempHitableIndices[i]))
					hitableIndices.Remove(tempHitableIndices[i]);
			}

			// True when the caller gave a cap of zero or more.
			var found_hitable_count = maxHitCount >= 0;

			//if we don't found enough hitable member, then use unknown position to collect data, but ensure we don't use up all
			if(hitableIndices.Count < maxHitCount || !found_hitable_count)
				hitableIndices.AddRange(lowPriorityHitableIndices);

			// The excluded cell is removed after the low-priority cells are added, so it is
			// filtered from those too. The random fill below skips it as well. Remove drops just
			// one occurrence.
			if(excludeIndex >= 0 && hitableIndices.Contains(excludeIndex))
				hitableIndices.Remove(excludeIndex);

			if(hitableIndices.Count < maxHitCount || !found_hitable_count)
			{
				//still not enough, then collect the random orders
				List<int> tmp = new List<int>();
				// Fallback over the whole Items layer. Any cell with hitpoints that is not already
				// picked or excluded becomes a candidate in random order.
				for(int i = 0; i < count; ++i)
				{
					var gem = this.GetItemAt(LayerId.Items, i);
					if(gem.HasComponent(CId.Hitpoints) && !hitableIndices.Contains(i) && i != excludeIndex)
					{
						tmp.Add(i);
					}
				}
				// Shuffled before appending, so when the cap trims the tail, the random cells that
				// survive are a random selection.
				tmp.Shuffle();

				hitableIndices.AddRange(tmp);

			}

			// use only allowed item
			if(hitableIndices.Count > maxHitCount && found_hitable_count)
				hitableIndices.RemoveRange(maxHitCount, hitableIndices.Count - maxHitCount);

			// The final shuffle hides the priority order from callers; priority only decides which
			// cells survive the cap.
			hitableIndices.Shuffle();
			return hitableIndices;
		}

		public int GetRandHitableIndex()
		{
			int result = 0;

			// Uses the uncapped variant, which always appends the shuffled random fill of
			// Items-layer Hitpoints cells.
			List<int> hitableIndices = GetRandHitableIndices();
			var enter_gems = itemHelper.GetIndices(ItemTypeId.EnterField);

			// filter to not use entry gem to hitable
			for(var k = 0; k < enter_gems.Count; ++k)
			{
				var pos = enter_gems[k];
				// Contains then Remove drops one occurrence of each entry-field cell.
				if(hitableIndices.Contains(pos))
					hitableIndices.Remove(pos);
			}

			if(hitableIndices.Count > 0)
			{
				int randomIndex = Utility.Random(0, hitableIndices.Count);
				result = hitableIndices[randomIndex];
			}
			else
			{
				// When no candidate remains, it logs and returns 0, which is also the index of the
				// first cell.
				Log.Error("Board GetRandomHitableIndex error: can't get hitable index !");
			}

			return result;
		}

		/// <summary>
		/// Groups the Items-layer cells by color in ascending index order. For every color of every
		/// color winning condition, it then adds up to the still-missing amount of those cells.
		/// Example: amount 10 with 7 collected leaves 3, so a color with 5 cells contributes its
		/// first 3 indices. A count at or above the amount gives a non-positive bound and adds
		/// nothing.
		/// </summary>
		private void CollectIndicesForColorObjectives(IDictionary<ColorId, int> objectiveColors, List<int> hitableIndices)
		{
			// put hitable list by priority
			var priorities = new Dictionary<ColorId, IList<int>>();
			for(int i = 0, count_ = count; i < count_; ++i)
			{
				var gem = this.GetItemAt(LayerId.Items, i);

				// first, collect the hitable to list
				var hasColor = gem.HasComponent(CId.ItemColor);

				if (hasColor)
				{
					var itemColor = gem.GetComponent<ItemColor>(CId.ItemColor);
					ColorId id = itemColor.id;
					IList<int> gems;
					if (!priorities.TryGetValue(id, out gems))
					{
						gems = priorities[id] = new List<int>();
					}
					gems.Add(i);
				}
			}

			//collect colors
			var colorWinningConditions = level.colorWinningConditions;
			for (int i = 0, count = colorWinningConditions.Count; i < count; ++i)
			{
				ColorWinningCondition winningCondition = colorWinningConditions[i];
				var colors = winningCondition.colors;
				for (int j = 0, count1 = colors.Count; j < count1; ++j)
				{
					ColorId colorId = colors[j];
					IList<int> indices;
					if (priorities.TryGetValue(colorId, out indices)) {
						// Indexing objectiveColors requires an entry for every color named in a
						// condition.
						int still = winningCondition.amount - objectiveColors[colorId];
						for (int k = 0, max = Math.Min(indices.Count, still); k < max; ++k)
						{
							var index = indices[k];
							hitableIndices.Add(index);
						}
					}
				}
			}
		}

		/// <summary>
		/// For each type condition still short of its goal, adds cells by type. Wheel goals use
		/// CollectAlternativeTargets, droppable types look at cells in the item's column, and other
		/// types add the item cells themselves without duplicates.
		/// </summary>
		private void CollectIndicesForTypesObjectives(IDictionary<ItemTypeId, int> types, List<int> hitableIndices, List<int> lowPriorityHitableIndices)
		{
			foreach(var kv in level.typeWinningConditions)
			{
				var type = kv.Key;
				// The round can raise the goal; TryGetValue below leaves has at 0 for types not
				// yet counted. Example: goal 5 plus extra 1 with 4 collected lets up to 2 items of
				// that type be used.
				var needCount = kv.Value + round.GetExtraWinningCondition(type);

				var has = 0;
				types.TryGetValue(type, out has);
				if (has < needCount)
				{
					if (type == ItemTypeId.Wheel)
					{
						CollectAlternativeTargets(hitableIndices, lowPriorityHitableIndices);
					}
					else
					{
						List<int> indices = itemHelper.GetIndices(type);
						bool isDroppable = itemHelper.IsDroppable(type);
						for (int i = 0, max = Math.Min(indices.Count, needCount - has); i < max; ++i)
						{
							int index = indices[i];
							if (isDroppable)
							{
								CollectIndicesForDroppable(index, hitableIndices, lowPriorityHitableIndices);
							}
							else if (!hitableIndices.Contains(index))
							{
								hitableIndices.Add(index);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A cell where any layer holds an AlternativeHailstormTarget entity is high priority.
		/// Other cells go to the low-priority list when the entity at position 1 of GetItemsAt's
		/// non-null list is dissolvable and colored. Because nulls are dropped, which layer sits at
		/// that position depends on which layers are filled.
		/// </summary>
		private void  CollectAlternativeTargets(List<int /*hitable*/> hitableIndices,List<int /*lowPriority*/> lowPriorityHitableIndices)
		{
			foreach(var index in allIndices)
			{
				var items = GetItemsAt(index);
				bool added = false;
				foreach(var item in items)
				{
					if(item.HasComponent(CId.AlternativeHailstormTarget))
					{
						hitableIndices.Add(index);
						added = true;
						break;
					}
				}

				if(!added)
				{
					var item = items[1];
					if(item.HasComponent(CId.Dissolvable)
						&& item.HasComponent(CId.ItemColor))
						lowPriorityHitableIndices.Add(index);
				}
			}
		}

		/// <summary>
		/// Scans cells with the same x and larger y, from gridY + 1 to height - 1. Destructable
		/// blockers become high priority and other Hitpoints items low priority, each index added
		/// at most once per list.
		/// </summary>
		private void CollectIndicesForDroppable(int droppableIndex, List<int> hitableIndices, List<int> lowPriorityHitableIndices)
		{
			// iterate from down to top
			// 1. find nest gemindex
			int gridX = GetGridX(droppableIndex);
			int gridY = GetGridY(droppableIndex);
			for(int y = gridY + 1; y < height; ++y)
			{
				var index = GetIndex(gridX, y);
				var gem = GetItemAt(LayerId.Items, index);
				if(itemHelper.IsDestructableBlocker(index) && !hitableIndices.Contains(index))
				{
					hitableIndices.Add(index);
				}
				else if(gem != null && gem.HasComponent(CId.Hitpoints) &&
						!lowPriorityHitableIndices.Contains(index))
				{
					lowPriorityHitableIndices.Add(index);
				}
			}
		}

		//property
		public int width
		{
			get;
			private set;
		}

		public int height
		{
			get;
			private set;
		}

		/// <summary>
		/// Equals width * height after Init and bounds every index loop below.
		/// </summary>
		public int count
		{
			get;
			private set;
		}

		public int scrollOffset { get; set; }
		/// <summary>
		/// 0 to count - 1 in order, rebuilt by Init.
		/// </summary>
		public IList<int> allIndices { get; private set; }
		public IList<int> allNormalGemIndices { get { return _allNormalGemIndices; } }
		/// <summary>
		/// Screen-order sequences built by CalculateAllIndicesByScreenPositionReversed.
		/// </summary>
		public IList<int> allIndicesByScreenPositionBottomRightToTop { get; private set; }
		public IList<int> allIndicesByScreenPositionBottomLeftToTop { get; private set; }

		/// <summary>
		/// Per cell, maps neighbor index to direction. It is set from outside; AreNeighbors and
		/// GetDirection read it.
		/// </summary>
		public IList<IDictionary<int, int>> neighborDirectionMap { get; set; }
		/// <summary>
		/// Per cell, maps direction to neighbor index; GetNeighbor, GetNeighborIndex and the
		/// directional walks read it.
		/// </summary>
		public IList<IDictionary<int, int>> directionNeighborMap { get; set; }
		/// <summary>
		/// Per cell, the list of neighbor indices used by GetNeighborIndices and the radius search.
		/// </summary>
		public IList<IList<int>> neighborsIndices { get; set; }

		//implementation

		public void Init(int w, int h)
		{
			// Marks the shared placeholder with the None component.
			_nonItem.EnsureComponent(CId.None);

			width = w;
			height = h;
			count = width * height;

			if(allIndices != null)
			{
				allIndices.Clear();
				allIndices = null;
			}

			allIndices = new List<int>();
			_allNormalGemIndices.Clear();
			for(int i = 0; i < count; ++i)
			{
				allIndices.Add(i);
			}

			// Needs width and count set above.
			CalculateAllIndicesByScreenPositionReversed();

			_layerIds.Clear();
			_layers.Clear();
			// Enum.GetValues returns values in ascending numeric order, so layer lists are added
			// in that order; GetItemsOn then indexes them by the numeric layer id.
			foreach(LayerId id in Enum.GetValues(typeof(LayerId)))
			{
				_layerIds.Add(id);
				List<Entity> items= new List<Entity>();
				for(int i = 0; i < count; ++i)
				{
					items.Add(null);
				}
				_layers.Add(items);
			}

			// Drops cached lists computed for the previous board.
			_fixedItemList.Clear();
		}

		/** Calculates an indices for enumeration accross rows from bottom right to top */
		void CalculateAllIndicesByScreenPositionReversed()
		{
			//since it is not so easy to calculate the wave lane..., we just use approximate helf-half strategy

			if(allIndicesByScreenPositionBottomRightToTop != null)
			{
				allIndicesByScreenPositionBottomRightToTop.Clear();
				allIndicesByScreenPositionBottomRightToTop = null;
			}

			allIndicesByScreenPositionBottomRightToTop = new List<int>();

			// Walks each row from right to left. It takes the columns with the rightmost column's
			// parity first, then the others, then moves up a row. For width 4 and height 2 the
			// order is 7, 5, 6, 4, 3, 1, 2, 0.
			var index = count - 1;
			var odd_pad = ((width + 1) % 2);
			var even_pad = (width % 2);

			for(; index >= 0; index -= 2)
			{
				allIndicesByScreenPositionBottomRightToTop.Add(index);
				// At the end of the first parity pass, jump back to the row's last column of the
				// other parity. At the end of the second pass, step to the previous row's last
				// cell. The -= 2 in the loop header applies after these adjustments.
				if(index % width == odd_pad)
				{
					index += width - odd_pad;
				}
				else if(index % width == even_pad)
				{
					index += odd_pad;
				}
			}

			// and do convert using bottom left
			if(allIndicesByScreenPositionBottomLeftToTop != null)
			{
				allIndicesByScreenPositionBottomLeftToTop.Clear();
				allIndicesByScreenPositionBottomLeftToTop = null;
			}

			allIndicesByScreenPositionBottomLeftToTop = new List<int>();

			// Mirror walk from the bottom row's first cell: even columns left to right, then odd
			// columns, then the row above. For width 4 and height 2 the order is 4, 6, 5, 7, 0, 2,
			// 1, 3.
			index = count - width;
			for(; index >= 0; index += 2)
			{
				allIndicesByScreenPositionBottomLeftToTop.Add(index);
				// The += 2 in the loop header applies after these jumps; leaving the top row makes
				// index negative and ends the loop.
				if(index % width == (width - 1) - odd_pad)
				{
					index -= width - odd_pad;
				}
				else if(index % width == (width - 1) - even_pad)
				{
					index -= width * 2 + odd_pad;
				}
			}
		}

		public bool IsInvisible(int index)
		{
			// A cell is invisible only when it is in the last row (index >= count - width) and in
			// an even column. Example: width 4, height 2 gives indices 4 and 6.
			var mod = count - width;
			var x = index % width;
			if(index >= mod)
			{
				if(x % 2 == 0)
				{
					return true;
				}
			}
			return false;
		}
		public int GetIndex(int x, int y)
		{
			// Row-major with no bounds check, so an out-of-range x or y yields an index in another
			// row or off the board.
			return y * width + x;
		}

		// item assess
		public void SetItemAt(LayerId layerId, Entity item, int index, bool isCheck = false)
		{
			// Writes straight into the layer list, so an index outside 0 to count - 1 throws.
			var items = GetItemsOn(layerId);
			items[index] = item;
		}

		public Entity GetItemAt(LayerId layerId, int index)
		{
			var items = GetItemsOn(layerId);
			if(index >= 0 && index < items.Count)
			{
				// Null slots read as the placeholder, never as null.
				var result = items[index] ?? _nonItem;
				return result;
			}

			return _nonItem;
		}

		IList<Entity> GetItemsOn(LayerId layerId)
		{
			// Relies on LayerId values matching the list positions Init created.
			return _layers[(int)layerId];
		}

		public IList<Entity> GetItemsAt(int index)
		{
			// may not work on wave mode ...
			List<Entity> result= new List<Entity>();
			for (int i = 0; i < _layerIds.Count; i++) {
				// No bounds check, so an out-of-range index throws. Empty slots are skipped, so
				// positions in the result do not match layer ids.
				var value = _layers[i][index];
				if(value != null)
					result.Add(value);
			}
			return result;
		}

		/// <summary>
		/// Unlike GetItemsAt, every layer is present, with the placeholder for empty slots.
		/// </summary>
		public IDictionary<LayerId, Entity> GetItemLayerMap(int index)
		{
			var result = new Dictionary<LayerId, Entity>();

			foreach(LayerId id in Enum.GetValues(typeof(LayerId)))
			{
				result[id] = this.GetItemAt(id, index);
			}

			return result;
		}

		public Entity RemoveItem(LayerId layerId, int index)
		{
			// Returns the placeholder, not null, when the slot was already empty; the write below
			// throws for an out-of-range index.
			var gem = GetItemAt(layerId, index);
			GetItemsOn(layerId)[index] = null;

			return gem;
		}

		public Entity GetNeighbor(LayerId layerId, int index, int dir)
		{
			// directionNeighborMap must have been set. A direction missing from the cell's map
			// means no neighbor and yields the placeholder.
			var neighborMap = this.directionNeighborMap[index];
			Entity result = _nonItem;
			if(neighborMap.ContainsKey(dir))
			{
				var destIndex = neighborMap[dir];
				result = GetItemAt(layerId, destIndex);
			}
			return  result;
		}

		public int GetNeighborIndex(int index, int dir)
		{
			var neighborMap = this.directionNeighborMap[index];
			// -1 signals no neighbor and ends the directional walks below.
			return neighborMap.ContainsKey(dir) ? neighborMap[dir] : -1;
		}

		public IList<int> GetNeighborIndices(int index)
		{
			return neighborsIndices[index];
		}

		public IList<IList<int>> GetNeighborIndicesInRadius(int startIndex, int radius)
		{
			var listIndex = new List<int>();
			listIndex.Add(startIndex);
			return GetNeighborIndicesInRadius(listIndex, radius);
		}

		/// <summary>
		/// Breadth-first search returning rings: ring k holds cells exactly k + 1 steps from the
		/// start set, excluding the start cells. It stops early when a ring comes out empty, so
		/// fewer than radius rings can return, and radius 0 returns an empty list. Example: radius
		/// 2 around one cell gives its direct neighbors, then the unseen cells adjacent to those.
		/// </summary>
		public IList<IList<int>> GetNeighborIndicesInRadius(IList<int> startIndices, int radius)
		{
			var result = new List<IList<int>>();

			// Seeding foundIndices with the start cells keeps them out of every ring;
			// List.Contains makes each check linear in the cells found so far.
			var foundIndices = new List<int>(startIndices);
			var queryIndices = startIndices;

			for(int i = 0; i < radius; ++i)
			{
				var indices = new List<int>();
				for(int j = 0, count_= queryIndices.Count; j < count_; ++j)
				{
					var curIndex = queryIndices[j];
					var neighborIndices = neighborsIndices[curIndex];

					for(int k = 0, count1 = neighborIndices.Count; k < count1; ++k)
					{
						int neighborIndex = neighborIndices[k];
						if(!foundIndices.Contains(neighborIndex))
						{
							foundIndices.Add(neighborIndex);
							indices.Add(neighborIndex);
						}
					}
				}

				// no neighbors anymore
				if(indices.Count == 0)
					break;

				queryIndices = indices;
				result.Add(indices);
			}

			return result;
		}


		public bool AreNeighbors(int originIndex, int targetIndex)
		{
			// Keys of neighborDirectionMap are neighbor indices, so this is one lookup.
			var neighborMap = this.neighborDirectionMap[originIndex];
			return neighborMap.ContainsKey(targetIndex);
		}

		public void SwapItems(LayerId layerId, int indexA, int indexB)
		{
			// GetItemAt turns empty slots into the placeholder. After a swap with an empty cell,
			// that slot holds the placeholder entity rather than null, and GetItemsAt then lists
			// it.
			var tmpItem = GetItemAt(layerId, indexA);
			var destItem = GetItemAt(layerId, indexB);

			SetItemAt(layerId, tmpItem, indexB);
			SetItemAt(layerId, destItem, indexA);
		}

		//calculate util

		public int GetGridX(int index)
		{
			// The C# remainder keeps the dividend's sign, and adding width maps it into range.
			// Example: width 4, index -1 gives -1, then 3.
			var x = index % width;
			if(x < 0)
				x += width;

			return Mathf.Abs(x);
		}

		public int GetGridY(int index)
		{
			// Float division then floor rounds negative indices down. Index -1 with width 4 gives
			// -0.25, so -1, where integer division would give 0.
			var average = (float)index / width;
			return Mathf.FloorToInt(average);
		}

		public float GetRealScreenX(float x)
		{
			// width / -2 is integer division truncating toward zero: width 7 gives -3 and width 8
			// gives -4.
			return x + (width / -2);
		}

		public float GetScreenX(float x)
		{
			// Example: x 2 with width 8 gives 2 * 0.945 - 4 = -2.11.
			return Mathf.Abs(x) * SCREEN_X_INTERVAL + (width / -2);
		}

		/// <summary>
		/// Odd columns sit half a unit higher than even ones, and a fractional x interpolates
		/// between neighboring columns. Example with height 8: y 3 at x 0 gives -(3 - 4) - 1 = 0.
		/// At x 1, y becomes 2.5 and the result is 0.5. At x 0.5 the offset is -0.25, giving 0.25,
		/// halfway between.
		/// </summary>
		public float GetScreenY(float y, float x)
		{
			var floored = Mathf.FloorToInt(x);

			var yoffset = x % 1.0f * -0.5f;
			var even = floored % 2 == 0? true : false;
			if(!even)
			{
				yoffset *= -1.0f;
				y += -0.5f;
			}
			y += yoffset;
			// Negating makes larger y lower on screen, and height / -2 centers the rows using
			// integer division.
			return -(y + (height / -2)) + SCREEN_Y_OFFSET;
		}

		public UnityEngine.Vector2 GetScreenPosOfDirection(UnityEngine.Vector2 startPos, int direction)
		{
			var result= new Vector2();
			result.x = startPos.x;
			result.y = startPos.y;

			// Moves one cell step; NONE or any unrecognised direction returns the start position
			// unchanged.
			if(BoardNeighbors.NONE == direction)
			{
			}
			else if(BoardNeighbors.NORTH == direction)
			{
				result.y += SCREEN_X_INTERVAL;
			}
			else if(BoardNeighbors.NORTH_EAST == direction)
			{
				result.x += SCREEN_X_INTERVAL;
				result.y += 0.5f;
			}
			else if(BoardNeighbors.SOUTH_EAST == direction)
			{
				result.x += SCREEN_X_INTERVAL;
				result.y -= 0.5f;
			}
			else if(BoardNeighbors.SOUTH == direction)
			{
				result.y -= SCREEN_X_INTERVAL;
			}
			else if(BoardNeighbors.SOUTH_WEST == direction)
			{
				result.x -= SCREEN_X_INTERVAL;
				result.y -= 0.5f;
			}
			else if(BoardNeighbors.NORTH_WEST == direction)
			{
				result.x -= SCREEN_X_INTERVAL;
				result.y += 0.5f;
			}
			return result;
		}

		/// <summary>
		/// Even columns get +0.5 on y, matching GetScreenY, where even columns sit half a cell
		/// below odd ones. Distance is in grid units with no horizontal scaling. Example: index 0
		/// to index 1 gives x 0 and 1 and y 0.5 and 0, so sqrt(1.25) ≈ 1.118.
		/// </summary>
		public float GetDistance(int indexFrom, int indexTo)
		{
			float fromGridX = GetGridX(indexFrom);
			float fromGridY = GetGridY(indexFrom);
			// even number good
			fromGridY = (int)fromGridX % 2 == 0 ? fromGridY + 0.5f : fromGridY;

			float toGridX = GetGridX(indexTo);
			float toGridY = GetGridY(indexTo);
			// even number bad
			toGridY = (int)toGridX % 2 == 0 ? toGridY + 0.5f : toGridY;

			var distX = fromGridX - toGridX;
			var distY = fromGridY - toGridY;

			return Mathf.Sqrt(distX * distX + distY * distY);
		}

		public int GetDirection(int origin, int target)
		{
			// Returns 0 for a negative origin or when target is not a neighbor of origin.
			int result = 0;
			if(origin >= 0)
			{
				IDictionary<int, int> neighborMap = neighborDirectionMap[origin];
				if(neighborMap.ContainsKey(target))
				{
					result = neighborMap[target];
				}
			}
			return result;
		}

		public UnityEngine.Vector2 GetScreenPos(int index)
		{
			var x = GetGridX(index);
			var y = GetGridY(index);

			var realScreenX = GetScreenX(x);
			var realScreenY = GetScreenY(y, x);
			var result = new Vector2(realScreenX, realScreenY);
			return result;
		}

		// find utils

		private Entity GetValidItem(int index,IList<Entity> items)
		{
			// Same placeholder rule as GetItemAt, but over a layer list already fetched.
			if(index >= 0 && index < items.Count)
			{
				var result = items[index] ?? _nonItem;
				return result;
			}

			return _nonItem;
		}

		public int FindFirstItemIndexWithComponent(LayerId layerId, int cid)
		{
			// Returns -1 when no cell matches.
			for(int i = 0; i < this.count; ++i)
			{
				var item = GetItemAt(layerId, i);
				if(item.HasComponent(cid))
				{
					return i;
				}
			}
			return -1;
		}

		public void FindIndicesByTypes(List<ItemTypeId> types, List<int> result)
		{
			var i = 0;
			// Covers are checked before Items and Fields. The first matching layer adds the index
			// and the rest are skipped, so each cell is added at most once. Results are appended
			// to the caller's list, which is not cleared.
			for (i = 0; i < count;i++)
			{
				if(GetIndexIfTypeAtLayer(LayerId.Covers, i, types, result)) continue;
				if(GetIndexIfTypeAtLayer(LayerId.Items, i, types, result)) continue;
				if(GetIndexIfTypeAtLayer(LayerId.Fields, i, types, result)) continue;
			}
		}

		bool GetIndexIfTypeAtLayer(LayerId layerId, int index, List<ItemTypeId> types, List<int> result)
		{
			var items = GetItemsOn(layerId);
			var res = GetValidItem(index,items);
			var itemType = res.GetComponent<ItemType>(CId.ItemType);
			// A null ItemType counts as no match.
			if(itemType != null && types.Contains(itemType.id))
			{
				result.Add(index);
				return true;
			}
			else
			{
				return false;
			}
		}
		bool GetIndexIfColorAtLayer(LayerId layerId, int index, List<ColorId> colors, List<int> result)
		{
			var items = GetItemsOn(layerId);
			var res = GetValidItem(index,items);
			var itemColor = res.GetComponent<ItemColor>(CId.ItemColor);

			if(itemColor != null && colors.Contains(itemColor.id))
			{
				result.Add(index);
				return true;
			}
			else
			{
				return false;
			}
		}

		public void FindIndicesByColors(List<ColorId> colors, List<int> result)
		{
			int i = 0;
			for (i = 0; i < count;i++)
			{
				// Only the Items layer is searched; matches are appended to the caller's list.
				GetIndexIfColorAtLayer(LayerId.Items, i, colors, result);
			}
		}

		public List<int> FindItemIndicesWithComponent(LayerId layerId, int cid)
		{
			var result = new List<int>();
			for(int i = 0; i < this.count; ++i)
			{
				var item = GetItemAt(layerId, i);
				if(item.HasComponent(cid))
				{
					result.Add(i);
				}
			}
			return result;
		}

		public List<int> FindFixedItemListWithComponent(LayerId layerId, int cid)
		{
			// The key is the component id alone, so a later call with another layer returns the
			// list cached for the first. The cached list instance itself is returned and shared
			// between callers.
			if(_fixedItemList.ContainsKey (cid))
			{
			}
			else
			{
				var prList = FindItemIndicesWithComponent(layerId, cid);
				_fixedItemList[cid] = prList;
			}
			return _fixedItemList[cid];
		}

		public void ClearFixedItemListWithComponent(LayerId layerId, int cid)
		{
			if(_fixedItemList.ContainsKey (cid))
			{
				// The key stays with a null value, so FindFixedItemListWithComponent returns null
				// for this id until RemvoeFixedItemListWithComponent removes the key.
				_fixedItemList[cid] = null;
			}
		}

		public void RemvoeFixedItemListWithComponent(LayerId layerId, int cid)
		{
			if(_fixedItemList.ContainsKey (cid))
			{
				// Removing the key makes the next FindFixedItemListWithComponent call rebuild the
				// list.
				_fixedItemList.Remove (cid);
			}
		}

		/// <summary>
		/// An iterator: the board is scanned only as the caller enumerates, so it sees the items
		/// present at that time.
		/// </summary>
		public IEnumerable<Entity> FindItemsWithComponent(LayerId layerId, int cid)
		{
			for(int i = 0; i < this.count; ++i)
			{
				var item = GetItemAt(layerId, i);
				if(item.HasComponent(cid))
				{
					yield return item;
				}
			}
		}

		public Entity FindFirstItemWithComponent(LayerId layerId, int cid)
		{
			for(int i = 0; i < this.count; ++i)
			{
				var item = GetItemAt(layerId, i);
				if(item.HasComponent(cid))
				{
					return item;
				}
			}
			// Unlike GetItemAt, returns null rather than the placeholder when nothing matches.
			return null;
		}

		/// <summary>
		/// Draws cells from allNormalGemIndices at random without repeats. It accepts a cell whose
		/// Covers slot has no ItemType or a type whose numeric id is 0, and keeps it if its item on
		/// layerId lacks Boss. It returns once num entries are kept, or with fewer when candidates
		/// run out.
		/// </summary>
		public Dictionary<int,Entity> FindRandomItemWithComponent(LayerId layerId,int num)
		{
			Dictionary<int,Entity> result = new Dictionary<int, Entity>();
			if(allNormalGemIndices.Count > 0)
			{
				List<int> tmp = new List<int>();
				tmp.AddRange(allNormalGemIndices);
				while(tmp.Count > 0)
				{
					// Unity's integer Random.Range excludes the maximum, so every position in tmp
					// can be drawn.
					int index = UnityEngine.Random.Range(0,tmp.Count);
					Entity cover = GetItemAt(LayerId.Covers,tmp[index]);
					// check cover
					ItemType type = cover.GetComponent<ItemType>(CId.ItemType);
					if(type == null || (int)(type.id) == 0)
					{
						Entity item = GetItemAt(layerId,tmp[index]);
						// skip boss
						if(!item.HasComponent(CId.Boss))
						{
							result[tmp[index]] = GetItemAt(layerId,tmp[index]);
						}
						// The count is checked only after an accepted cover, so num 0 or less
						// still returns after the first accepted cell, with one entry or none.
						if(result.Keys.Count >= num)
						{
							return result;
						}
					}
					tmp.RemoveAt(index);
				}
			}
			return result;
		}

		public List<Entity> FindItemListWithComponent(LayerId layerId, List<int> cids)
		{
			var result = new List<Entity>();
			for(int i = 0; i < this.count; ++i)
			{
				var item = GetItemAt(layerId, i);
				// Passes all ids to HasComponents for each cell, building a new array each time.
				if(item.HasComponents(cids.ToArray()))
				{
					result.Add(item);
				}
			}
			return result;
		}

		public List<Entity> FindItemsAtSameRow(int index)
		{
			var result = new List<Entity>();
			// Integer division gives the row start. Example: width 9, index 22 gives row 2, cells
			// 18 to 26.
			var rowStartIndex = (index / width) * width;
			var endIndex = rowStartIndex + width;

			for (int i = rowStartIndex; i < endIndex; i++)
			{
				var gem = GetItemAt(LayerId.Items, i);

				// Only Hitpoints items are kept; gem is never null because GetItemAt returns the
				// placeholder.
				if(gem != null && gem.HasComponent(CId.Hitpoints))
				{
					result.Add(gem);
				}
			}
			return result;
		}
		/*
		 * this need totally board layout info
		 */
		public List<Entity> FindItemsAtSameColumn(int index)
		{
			return null;
		}

		public int FindFirstCanPlaceSpecial()
		{
			// A cell qualifies when none of its entities has SwapBlocking and one entity has
			// ItemColor without Climbing on that same entity. When no cell qualifies it returns 0,
			// the same value as cell 0.
			for(int i = 0;i < count;i++)
			{
				var items = GetItemsAt(i);

				var isForbidSpecial = false;
				var hitableMatchable = false;

				foreach (var item in items)
				{
					isForbidSpecial |= item.HasComponent(CId.SwapBlocking);
					hitableMatchable |= item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing);
				}

				var isTarget = !isForbidSpecial && hitableMatchable;
				if(isTarget)
				{
					return i;
				}
			}
			return 0;
		}

		public bool IsOnBoard(int index)
		{
			// A cell counts as on the board when its Fields entity has a ViewComponent.
			var field = GetItemAt(LayerId.Fields, index);
			var view = field.GetComponent<ViewComponent>(CId.ViewComponent);
			if(view != null)
				return true;
			return false;
		}

		/// <summary>
		/// Walks from start along direction until GetNeighborIndex returns -1; the start cell is
		/// tested only when startItemCanBlock is true. The first cell whose item or cover has
		/// BlockShootingAndExplosions ends the walk. It returns the BoardPosition index of that
		/// cell's Items entity, or -1 if it has none, as when a blocking cover sits over an empty
		/// slot.
		/// </summary>
		public int BlockIndexOnDirection(int start, int direction, bool startItemCanBlock = false)
		{
			// may apply for wave shape gem
			for(int i = start; i >= 0; i = GetNeighborIndex(i, direction))
			{
				if(i != start || startItemCanBlock)
				{
					var gem = GetItemAt(LayerId.Items, i);
					var cover = GetItemAt(LayerId.Covers, i);
					if(gem.HasComponent(CId.BlockShootingAndExplosions) ||
						cover.HasComponent(CId.BlockShootingAndExplosions))
					{
						BoardPosition pos = gem.GetComponent<BoardPosition>(CId.BoardPosition);
						if(pos != null)
							return pos.index;
						else
							return -1;
					}
				}
			}

			return -1;
		}

		public void CollectInDirection(int start, int direction, Dictionary<int, int> dir_indices, bool startItemCanBlock = false)
		{
			// Records every visited cell, start included, with the direction; a cell already
			// present keeps its first direction. The blocking cell is recorded before the loop
			// breaks.
			for(int i = start; i >= 0; i = GetNeighborIndex(i, direction))
			{
				if(!dir_indices.ContainsKey(i))
					dir_indices[i] = direction;

				if(i != start || startItemCanBlock)
				{
					var gem = GetItemAt(LayerId.Items, i);
					var cover = GetItemAt(LayerId.Covers, i);
					if(gem.HasComponent(CId.BlockShootingAndExplosions) || cover.HasComponent(CId.BlockShootingAndExplosions))
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Adds dir when a blocker lies that way, counting the start cell itself, and adds the
		/// opposite direction when one lies beyond the start. A blocker counts only if its Items
		/// entity has BoardPosition, since BlockIndexOnDirection returns -1 otherwise.
		/// </summary>
		public void AddBlockDirs(int startIndex, int dir, List<int /*Direction*/> blockDirs)
		{
			int blockIndex = BlockIndexOnDirection(startIndex, dir, true);
			if(blockIndex >= 0)
			{
				blockDirs.Add(dir);
			}

			blockIndex = BlockIndexOnDirection(startIndex, BoardNeighbors.OPPOSITE_OF(dir), false);
			if(blockIndex >= 0)
			{
				blockDirs.Add(BoardNeighbors.OPPOSITE_OF(dir));
			}
		}

		public bool IsEmpty(int index)
		{
			// True when the Items entity has no ItemType or its type is Empty.
			var gem = GetItemAt(LayerId.Items, index);
			ItemType itemType = gem.GetComponent<ItemType>(CId.ItemType);
			if(itemType == null)
			{
				return true;
			}

			//empty type is not block item!
			if(itemType.id == ItemTypeId.Empty)
			{
				return true;
			}

			return false;
		}
	}
}
