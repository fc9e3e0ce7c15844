/*
 * Picks up to param_1 board cells for a companion bomb skill and passes them, with the param_3
 * range list, to AddFlyAnimation. The level goal decides the choice. With a boss, plain gems next
 * to boss items are taken first, then plain gems next to treasure-box items, and random plain gems
 * fill the rest. With type or colour goals, plain gems directly north or south of matching cells
 * are offered first; type goals also add destructible blockers in treasure-box columns. Otherwise
 * only plain gems are offered. EnterHandleItemsPhase then moves on to the boost animation phase.
 */
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class ActivateSkillBombBossCompanion : SkillPlaceSpecialCompanion
    {
        /// <summary>
        /// InitSpecial ignores both arguments here, so null and 0 are harmless; skillType is
        /// assigned after the selection runs.
        /// </summary>
        protected override void AddSpecial(int index)
        {
            InitSpecial(null, 0);
            skillType = CompanionTypeId.S_BombBoss;
        }

        protected override void InitSpecial(Entity entity, int index)
        {
            // param_1 caps how many targets are chosen. param_3 is a '|' separated list that is
            // passed on unchanged to AddFlyAnimation.
            ISkill _skill = skillDic.getSkillByID(companion.skillID);
            int Num = _skill.param_1;
            string[] Range = _skill.param_3.Trim().Split('|');  
                          
            int j = 0;
            int _index = 0;
            if (level.hasBoss)
            {        
                IEnumerable<Entity> itemsWithColor = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
                List<int> normalGems = new List<int>();
                //通用方法，提取出选出来的物件，不带boss和boss礼物盒
                this.GetNormalGems(itemsWithColor, normalGems);
                // addArr collects the chosen indices in priority order. Each pick is also removed
                // from normalGems, so the random fill below cannot choose it twice.
                List<int> addArr = new List<int>();
                IEnumerable<Entity> items = board.FindItemsWithComponent( LayerId.Items, CId.HittableBoss);
                // Boss neighbours come first. A neighbour counts only if it is a plain gem that is
                // not already picked, and reaching Num jumps straight to the animation.
                foreach (Entity current in items)
                {
                    BoardPosition comBoardPos = current.GetComponent<BoardPosition>(CId.BoardPosition);
                    if (comBoardPos != null)
                    {
                        IList<int> indices = board.GetNeighborIndices(comBoardPos.index);
                        for (j = 0; j < indices.Count; j++)
                        {
                            _index = indices[j];
                            if (normalGems.Contains(_index) && !addArr.Contains(_index))
                            {
                                addArr.Add(_index);
                                normalGems.Remove(_index);
                                if (addArr.Count >= Num)
                                {
                                    goto L0;
                                }
                            }
                        }
                    }
                }

                // Treasure-box neighbours are the second priority and are filled the same way.
                IEnumerable<Entity> items1 = board.FindItemsWithComponent(LayerId.Items, CId.HittableTreasureBox);
                foreach (Entity current in items1)
                {
                    BoardPosition comBoardPos = current.GetComponent<BoardPosition>(CId.BoardPosition);
                    if (comBoardPos != null)
                    {
                        IList<int> indices = board.GetNeighborIndices(comBoardPos.index);
                        for (j = 0; j < indices.Count; j++)
                        {
                            _index = indices[j];
                            if (normalGems.Contains(_index) && !addArr.Contains(_index))
                            {
                                addArr.Add(_index);
                                normalGems.Remove(_index);
                                if (addArr.Count >= Num)
                                {
                                    goto L0;
                                }
                            }
                        }
                    }
                }

                // Random plain gems fill the remaining slots; e.g. with Num 5 and 2 found, up to 3
                // more are picked, or fewer if normalGems runs out.
                if (addArr.Count < Num)
                {
                    while(normalGems.Count > 0)
                    {
                        j = UnityEngine.Random.Range(0, normalGems.Count);
                        _index = normalGems[j];
                        addArr.Add(_index);
                        normalGems.Remove(_index);
                        if (addArr.Count >= Num)
                        {
                            break;
                        }
                    }
                }

            // Both early jumps and the normal path end here with whatever addArr holds, which may
            // be empty.
            L0:
                AddFlyAnimation( addArr, Range );
            }
            else if (level.typeWinningConditions.Count > 0)
            {
                //自动搜索类型目标位置
                IEnumerable<Entity> itemsWithColor = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
                List<int> normalGems = new List<int>();
                this.GetNormalGems(itemsWithColor, normalGems);
                // The keys of typeWinningConditions are the item types to search for.
                List<ItemTypeId> itemTypeIdList = new List<ItemTypeId>(level.typeWinningConditions.Keys);
                List<int> topBottomIndexList = new List<int>();
                List<int> arr = new List<int>();
                Entity neighbor;
                ItemColor itemColor;
                board.FindIndicesByTypes(itemTypeIdList, topBottomIndexList);
                // For each matching cell, the cells directly north and south are candidates if
                // their item has a colour and is a plain gem. arr stays free of duplicates.
                for (j = 0; j < topBottomIndexList.Count; j++)
                {
                    _index = topBottomIndexList[j];
                    neighbor = board.GetNeighbor(LayerId.Items, _index, BoardNeighbors.NORTH);
                    itemColor = neighbor.GetComponent<ItemColor>(CId.ItemColor);
                    if (itemColor != null)
                    {
                        int topIndex = board.GetNeighborIndex(_index, BoardNeighbors.NORTH);
                        if (normalGems.Contains(topIndex) && !arr.Contains(topIndex))
                        {
                            arr.Add(topIndex);
                        }
                    }

                    neighbor = board.GetNeighbor(LayerId.Items, _index, BoardNeighbors.SOUTH);
                    itemColor = neighbor.GetComponent<ItemColor>(CId.ItemColor);
                    if (itemColor != null)
                    {
                        int topIndex = board.GetNeighborIndex(_index, BoardNeighbors.SOUTH);
                        if (normalGems.Contains(topIndex) && !arr.Contains(topIndex))
                        {
                            arr.Add(topIndex);
                        }
                    }
                }
                // The treasure-box blockers are appended after the adjacent gems, so they rank
                // behind them.
                this.CollectTreasureDropingItem(arr);//有些会隐藏在某些变种下落物下面

                List<int> addArr = new List<int>();
                // The adjacent candidates are offered first and then removed from normalGems
                // before the general pool is offered, so no index is offered twice.
                AddFlyIndices(arr, addArr, Num);
                for (j = 0; j < arr.Count; j++)
                {
                    normalGems.Remove(arr[j]);
                }
                AddFlyIndices(normalGems, addArr, Num);
                AddFlyAnimation(addArr, Range);
            }
            else if (level.colorWinningConditions.Count > 0)
            {
                //自动搜索颜色目标位置
                IEnumerable<Entity> itemsWithColor = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
                List<int> normalGems = new List<int>();
                this.GetNormalGems(itemsWithColor, normalGems);
                List<ColorId> colorIDList = new List<ColorId>();
                ColorWinningCondition cwc;
                // Colours from every colour condition are merged into one list without duplicates.
                for (j = 0; j < level.colorWinningConditions.Count; j++)
                {
                    cwc = level.colorWinningConditions[j];
                    foreach (var item in cwc.colors)
                    {
                        if (!colorIDList.Contains(item))
                        {
                            colorIDList.Add(item);
                        }
                    }
                }

                List<int> topBottomIndexList = new List<int>();
                List<int> arr = new List<int>();
                Entity neighbor;
                ItemColor itemColor;
                // This is the same north/south neighbour scan as the type branch, but without the
                // treasure-box blockers.
                board.FindIndicesByColors(colorIDList, topBottomIndexList);
                for (j = 0; j < topBottomIndexList.Count; j++)
                {
                    _index = topBottomIndexList[j];
                    neighbor = board.GetNeighbor(LayerId.Items, _index, BoardNeighbors.NORTH);
                    itemColor = neighbor.GetComponent<ItemColor>(CId.ItemColor);
                    if (itemColor != null)
                    {
                        int topIndex = board.GetNeighborIndex(_index, BoardNeighbors.NORTH);
                        if (normalGems.Contains(topIndex) && !arr.Contains(topIndex))
                        {
                            arr.Add(topIndex);
                        }
                    }

                    neighbor = board.GetNeighbor(LayerId.Items, _index, BoardNeighbors.SOUTH);
                    itemColor = neighbor.GetComponent<ItemColor>(CId.ItemColor);
                    if (itemColor != null)
                    {
                        int topIndex = board.GetNeighborIndex(_index, BoardNeighbors.SOUTH);
                        if (normalGems.Contains(topIndex) && !arr.Contains(topIndex))
                        {
                            arr.Add(topIndex);
                        }
                    }
                }

                List<int> addArr = new List<int>();
                AddFlyIndices(arr, addArr, Num);
                for (j = 0; j < arr.Count; j++)
                {
                    normalGems.Remove(arr[j]);
                }
                AddFlyIndices(normalGems, addArr, Num);
                AddFlyAnimation(addArr, Range);
            }
            else
            {
                // With no boss and no goals, only the plain-gem pool is offered.
                IEnumerable<Entity> itemsWithColor = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
                List<int> normalGems = new List<int>();
                this.GetNormalGems(itemsWithColor, normalGems);
                List<int> addArr = new List<int>();
                AddFlyIndices(normalGems, addArr, Num);
                AddFlyAnimation(addArr, Range);
            }
        }


        /// <summary>
        /// For each treasure-box item, adds the destructible blockers in its column at larger y.
        /// </summary>
        private void CollectTreasureDropingItem( List<int> result )
        {
            List<int> arr = board.FindItemIndicesWithComponent( LayerId.Items, CId.TreasrureBoxID );
            for( var i = 0; i < arr.Count; i++ )
            {
                CollectIndicesForDroppable( arr[i], result );
            }
        }

        /// <summary>
        /// Scans the same column from y + 1 up to board.height - 1. It adds each destructible
        /// blocker that is not already listed and does not stop destroying; e.g. a box at y 3 on a
        /// board of height 8 checks y 4 to 7.
        /// </summary>
        private void CollectIndicesForDroppable( int droppableIndex, List<int> result )
        {
            int x = board.GetGridX( droppableIndex );
            int y = board.GetGridY( droppableIndex );
            for( int j = y + 1 ; j < board.height; j++ )
            {
                int index = board.GetIndex( x, j );
                Entity blockerAbove = board.GetItemAt( LayerId.Items, index );
                if( itemHelper.IsDestructableBlocker( index ) == true && result.Contains( index ) == false && itemHelper.IsStopDestroying( index ) == false )
                {
                    result.Add( index );
                }
            }
        }

        /// <summary>
        /// Replaces the base signal dispatch, so this skill goes to the RenderBoostAnimation phase
        /// instead.
        /// </summary>
        protected override void EnterHandleItemsPhase()
        {
            phases.Enter( PhaseType.RenderBoostAnimation );
        }
    }


}
