/*
 * Rebuilds a board slot during refill. Execute takes an entity that already has a BoardPosition
 * and turns it into a gem in place, then marks it Refilled. A tutorial step can set the colour for
 * a grid cell. Otherwise GetRandomRefillType picks a weighted type key from three inputs: the
 * level's spawn percentages, the count of items already on the Items layer, and the lock covers on
 * the Covers layer. Keys take the form "Type" or "Type_value", and Execute splits them on '_' to
 * choose an itemFactory initializer.
 */
using System.Linq;
using strange.extensions.signal.impl;
using Entitas;
using System;
using System.Collections.Generic;
using calmefen.Base;
using Alsanor.Utils;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class RefillGemHelper
	{
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public ITutorial tutorial { get; set; }

		[Inject]
		public IColors colors { get; set; }

		[Inject]
		public ILevel level { get; set; }

		/// <summary>
		/// Without a BoardPosition the entity is left untouched and gets no Refilled marker.
		/// </summary>
		public void Execute(Entity item)
		{
			var boardPosition = item.GetComponent(CId.BoardPosition) as BoardPosition;
			if (boardPosition == null)
			{
				var itemType = item.GetComponent(CId.ItemType) as ItemType;
				return;
			}

			var i = (item.GetComponent(CId.BoardPosition) as BoardPosition).index;
			var x = board.GetGridX(i);
			var y = board.GetGridY(i);
			var step = tutorial.GetCurrentStep();

			// A tutorial colour for cell (x, y) takes precedence over the random choice. The name
			// is prefixed with "Color" before lookup, so a step returning "2" resolves "Color2".
			if (step != null)
			{
				var colorName = step.GetRefillColor(x, y);
				if (colorName != null)
				{
					var colorId = colors.GetColorId("Color" + colorName);
					itemFactory.InitNormalGem(item, i, colorId);
					item.AddComponent(CId.TutorialColor);
					item.AddComponent(CId.Refilled);
					return;
				}
			}

			var type = GetRandomRefillType();
			// Splitting "Dirt_3" gives key "Dirt" and value "3"; a key without '_', such as
			// "Question", gets the value "0".
			var splittedString = type.Split(new char[] { '_'});

			var itemType_key = splittedString[0];
			var itemType_value = splittedString.Length > 1 ? splittedString[1] : "0";

			// Dirt reads its hitpoints from the value part, so "Dirt_2" creates dirt with 2
			// hitpoints. Convert.ToInt32 throws on a non-numeric value.
			if (itemType_key == ItemTypeId.Dirt.ToString())
			{
				var hitpoints = Convert.ToInt32(itemType_value);
				itemFactory.InitDirtGem(item, i, false, hitpoints);
			}
			else if (itemType_key == ItemTypeId.CannonGem.ToString())
			{
				// Cannon gems take a random colour, with SeededRandom.NextInt(6) passed as the
				// final argument.
				itemFactory.InitCannonGem(
					item,
					i,
					ColorId.Random,
					SeededRandom.NextInt(6)
				);
			}
			else if (itemType_key == ItemTypeId.Question.ToString())
			{
				itemFactory.InitQuestionGem(item, i, ColorId.Random);
			}
            else if (itemType_key.Contains(ItemTypeId.Key.ToString()))
            {
                var colorId = int.Parse(itemType_value);
                itemFactory.InitKey(item, i, (ColorId)colorId);
            }
			else
			{
                // Every other key becomes a normal gem of ColorId.Random; the key text itself is
                // not used.
                itemFactory.InitNormalGem(item, i, ColorId.Random);
			}

			// The tutorial path and this path both mark the entity Refilled.
			item.AddComponent(CId.Refilled);
		}

        /// <summary>
        /// Builds two weight maps over level.itemSpawnPercentages and returns one key from them.
        /// typeFilter holds types whose current count lies between their minimum and maximum.
        /// conflictTypeFilter holds types still under their minimum and, when non-empty, is the
        /// only map drawn from. Keys and dirt on the board are counted at most once per call into
        /// existedItemTypeMap, under names like "Key_2" and "Dirt_3", so spawn keys must use the
        /// same format to match.
        /// </summary>
        private string GetRandomRefillType()
        {
            var typeFilter = new Dictionary<string, int>();
            var conflictTypeFilter = new Dictionary<string, int>();
            var typeFilterSum = 0;
            IEnumerable<Entity> keyEntitys = null;
            IEnumerable<Entity> dirtEntitys = null;
            var existedItemTypeMap = new Dictionary<string, int>();
            var existedItemAmount = 0;
            var existedItemTypeGemAmount = 0;
            var existedItemTypeName = null as string;
            var existedCustomVar1 = 0;

            // 按生成概率过滤，并且不超过数量上限
            foreach (var type in level.itemSpawnPercentages)
            {
                // Both limits are looked up by the spawn key, so every key in itemSpawnPercentages
                // needs entries in itemSpawnMin and itemSpawnMax. Types with a weight of 0 or less
                // enter neither map.
                var minAmt = level.itemSpawnMin[type.Key];
                var maxAmt = level.itemSpawnMax[type.Key];

                // A key type can only be added while a lock on the Covers layer still needs a key
                // of that colour.
                if (type.Value > 0 && Level.ItemType_CID_Map[type.Key] == CId.Key)
                {
                    ItemColor itemColor = null;
                    Hitpoints itemHitpoints = null;

                    // step 1 key总的spawn比率
                    var keyMinAmtAccordingToRandom = level.itemTotalSpawnMin[ItemTypeId.Key.ToString()];
                    var keyMaxAmtAccordingToRandom = level.itemTotalSpawnMax[ItemTypeId.Key.ToString()];
                    
                    // step 2 界面的锁-proportion，每个锁先过滤
                    List<int> coverLocks = null;
                    coverLocks = board.FindFixedItemListWithComponent(LayerId.Covers, CId.Lock);

                    if (coverLocks != null)
                    {
                        var tmpLockItemTypeMap = new Dictionary<string, int>();
                        var find = false;
                    
                        // Records the highest hitpoints among the locks of each colour. For
                        // example, two locks of colour id 2 with 3 and 1 hitpoints give "Key_2" →
                        // 3.
                        for (var i = 0; i < coverLocks.Count; i++)
                        {
                            Entity itemAt = board.GetItemAt(LayerId.Covers, coverLocks[i]);
                            if (itemAt.HasComponent(CId.Lock))
                            {
                                existedItemTypeGemAmount = 0;
                                find = true;
                                itemColor = itemAt.GetComponent(CId.Lock_Color) as ItemColor;
                                itemHitpoints = itemAt.GetComponent(CId.Lock_Hitpoints) as Hitpoints;
                                existedItemTypeName = ItemTypeId.Key + "_" + (int)itemColor.id;
                                tmpLockItemTypeMap.TryGetValue(existedItemTypeName, out existedItemTypeGemAmount);
                                tmpLockItemTypeMap[existedItemTypeName] = Math.Max(itemHitpoints.amount, existedItemTypeGemAmount);
                            }
                        }

                        // When no entity in the fixed lock list still has a Lock, the else branch
                        // clears that list on the board.
                        if (find)
                        {
                            // step 3 锁-existed，已经存在的钥匙的map
                            if (keyEntitys == null)
                            {
                                // Filled only by the first key type that reaches this point in a
                                // call. existedItemAmount totals all keys, whatever their colour.
                                keyEntitys = board.FindItemsWithComponent(LayerId.Items, CId.Key); // compute if needed
                                foreach (var keyEntity in keyEntitys)
                                {
                                    existedItemTypeGemAmount = 0;
                                    itemColor = keyEntity.GetComponent(CId.ItemColor) as ItemColor;
                                    existedItemTypeName = ItemTypeId.Key + "_" + (int)itemColor.id;
                                    existedItemTypeMap.TryGetValue(existedItemTypeName, out existedItemTypeGemAmount);
                                    existedItemTypeMap[existedItemTypeName] = existedItemTypeGemAmount + 1;

                                    existedItemAmount++;
                                }
                            }
                            
                            // this type can only be added when it can satisfy against any Locks and doesn't have too much amount at specified step
                            if (tmpLockItemTypeMap.ContainsKey(type.Key))
                            {
                                // step 4: 搜寻当前位置的锁，如果已有的钥匙没有满足相关锁需求，则钥匙移到第一置顶，否则根据比例随机添加
                                existedItemTypeGemAmount = 0;
                                existedCustomVar1 = 0;
                                existedItemTypeMap.TryGetValue(type.Key, out existedItemTypeGemAmount);
                                tmpLockItemTypeMap.TryGetValue(type.Key, out existedCustomVar1);
                                // The lock requirement caps the minimum: a lock needing 3 keys
                                // with itemSpawnMin 5 gives minAmt 3.
                                minAmt = existedCustomVar1 < minAmt ? existedCustomVar1 : minAmt;

                                // Nothing is added once the keys of this colour already match the
                                // strongest lock of that colour.
                                if (existedItemTypeGemAmount < existedCustomVar1)
                                {
                                    // Example with totals min 2 and max 4, and 3 keys required.
                                    // With 1 key on the board, 1 < 2 sends the type to the
                                    // conflict map, provided 1 < minAmt. With 2 or 3 keys it joins
                                    // typeFilter if below maxAmt. With 4 or more it is left out.
                                    if (existedItemAmount >= keyMinAmtAccordingToRandom && existedItemAmount < keyMaxAmtAccordingToRandom) // step 5-1
                                    {
                                        existedItemTypeGemAmount = 0;
                                        existedItemTypeMap.TryGetValue(type.Key, out existedItemTypeGemAmount);
                                        if (existedItemTypeGemAmount < maxAmt)
                                        {
                                            typeFilter[type.Key] = type.Value;
                                            typeFilterSum += type.Value;
                                        }
                                    }
                                    else if (existedItemAmount < keyMinAmtAccordingToRandom) // step 5-2
                                    {
                                        existedItemTypeGemAmount = 0;
                                        existedItemTypeMap.TryGetValue(type.Key, out existedItemTypeGemAmount);
                                        if (existedItemTypeGemAmount < minAmt)
                                        {
                                            conflictTypeFilter[type.Key] = type.Value;
                                        }
                                    }
                                }
                            }
                        }
                        else // 不再需要锁了，这对锁-proportion可以重置为0
                        {
                            board.ClearFixedItemListWithComponent(LayerId.Covers, CId.Lock);
                        }
                    }
                }
                else if (type.Value > 0 && Level.ItemType_CID_Map[type.Key] == CId.Dirt)
                {
                    // compute 填充土地耐久性 句柄 dirt_4，
                    existedItemTypeGemAmount = 0;

                    // Dirt is counted per hitpoints value, so "Dirt_2" and "Dirt_3" have separate
                    // counts.
                    if (dirtEntitys == null)
                    {
                        dirtEntitys = board.FindItemsWithComponent(LayerId.Items, CId.Dirt); // compute if needed
                        foreach (var dirt in dirtEntitys)
                        {
                            existedItemTypeGemAmount = 0;
                            var hitpoints = dirt.GetComponent(CId.Hitpoints) as Hitpoints;
                            existedItemTypeName = ItemTypeId.Dirt + "_" + hitpoints.amount;
                            existedItemTypeMap.TryGetValue(existedItemTypeName, out existedItemTypeGemAmount);
                            existedItemTypeMap[existedItemTypeName] = existedItemTypeGemAmount + 1;
                        }
                    }

                    existedItemTypeGemAmount = 0;
                    existedItemTypeMap.TryGetValue(type.Key, out existedItemTypeGemAmount);

                    // Below its minimum the type is forced, between minimum and maximum it
                    // competes by weight, and at or above its maximum it is dropped.
                    if (existedItemTypeGemAmount < minAmt) // step 5-2
                    {
                        conflictTypeFilter[type.Key] = type.Value;
                    }
                    else if (existedItemTypeGemAmount < maxAmt) // step 5-1: 该分支下此类型的最大数量，满足
                    {
                        typeFilter[type.Key] = type.Value;
                        typeFilterSum += type.Value;
                    }
                }
                else if (type.Value > 0) // any other type
                {
                    // Other types are counted by the component mapped from their key; the count is
                    // recomputed on every loop pass.
                    var layerId = Level.ItemType_CID_Map[type.Key];
                    var tmpExistedItems = board.FindItemsWithComponent(LayerId.Items, layerId); // compute if needed
                    existedItemTypeGemAmount = 0;
                    foreach (var entity in tmpExistedItems)
                    {
                        existedItemTypeGemAmount++;
                    }

                    if (existedItemTypeGemAmount < minAmt) // step 5-2
                    {
                        conflictTypeFilter[type.Key] = type.Value;
                    }
                    else if (existedItemTypeGemAmount < maxAmt) // step 5-1: 该分支下此类型的最大数量，满足
                    {
                        typeFilter[type.Key] = type.Value;
                        typeFilterSum += type.Value;
                    }
                }
            }

            // 如果覆盖率小于100%浪费掉了的，就按颜色的比例划分一下
            if (typeFilterSum < 100)
            {
                // Example: a typeFilterSum of 30 with colour weights 50 and 50 gives each colour
                // (50 × 70) / 100 = 35. Integer division can leave the total below 100. The colour
                // weights must not sum to zero, since the shares are divided by that sum.
                var sumPercentage = 0;

                foreach (var color in round.colorSpawnPercentages)
                {
                    sumPercentage += color.Value;
                }

                foreach (var color in round.colorSpawnPercentages)
                {
                    typeFilter[color.Key.ToString()] = (color.Value * (100 - typeFilterSum)) / sumPercentage;
                }
            }

            // Any type below its minimum wins, and the regular weights and colour shares are
            // ignored.
            if (conflictTypeFilter.Count > 0)
            {
                return round.GetRandomItem(conflictTypeFilter);
            }

            return round.GetRandomItem(typeFilter);
        }
    }
}
