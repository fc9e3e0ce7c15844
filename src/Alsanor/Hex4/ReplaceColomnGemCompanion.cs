/*
 * Replaces every eligible gem in the activated cell's column with a Color4 gem that flies in from
 * the move start index.
 */
using System.Collections.Generic;
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ReplaceColomnGemCompanion : SkillPlaceSpecialCompanion
	{
		/// <summary>
		/// Eligible cells are not stop-destroying and hold a colored item that is not a key. The
		/// same test filters every cell in the column.
		/// </summary>
		protected override bool CanPlaceSpecial (int index)
		{
			Entity entity = board.GetItemAt (LayerId.Items, index);
			Entity entityCover = board.GetItemAt (LayerId.Covers, index);
			
			if (!itemHelper.IsStopDestroying (index) && entity.HasComponent (CId.ItemColor)
				&& !entity.HasComponent (CId.Key))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Gathers the whole column, north and south from the tapped cell. The dictionary keys keep
		/// the start cell from being counted twice.
		/// </summary>
		protected override void AddSpecial (int _index)
		{
			Entity entity = null;
			Entity entityCover = null;
			int index = 0;
			
			Dictionary<int,int> dir_indices = new Dictionary<int, int>();
			
			CollectInDirection (_index, BoardNeighbors.NORTH, dir_indices);
			CollectInDirection (_index, BoardNeighbors.SOUTH, dir_indices);
			
			List<int> removed_indices = new List<int> (dir_indices.Keys);
			for (int i = 0; i < removed_indices.Count;i++) {
				
				index = removed_indices [i];
				entity = board.GetItemAt (LayerId.Items, index);
				entityCover = board.GetItemAt (LayerId.Covers, index);
				
				if (!itemHelper.IsStopDestroying (index) && entity.HasComponent (CId.ItemColor)
					&& !entity.HasComponent (CId.Key)) {
					
					InitSpecial (entity, index);
				}
			}
		}
		
		/// <summary>
		/// Walks from start, start included, until GetNeighborIndex returns a negative index. Cells
		/// already recorded keep their first direction.
		/// </summary>
		void CollectInDirection (int start, int direction, Dictionary<int,int> dir_indices)
		{
			for (int i = start; i >= 0; i = board.GetNeighborIndex(i,direction)) {
				if (!dir_indices.ContainsKey (i)) {
					dir_indices [i] = direction;
				}
			}
		}
		
		
		/// <summary>
		/// Removes the cell's item and builds a Color4 gem at the move start index. The gem is
		/// tagged as skill-added and animated into the cell without a stagger.
		/// </summary>
		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceColumnBlueGem;
			Entity replaceEntity = RemoveItem (index);
			itemFactory.InitNormalGem (replaceEntity, GetMoveStartIndex (), ColorId.Color4);
			replaceEntity.AddComponent(CId.Companion_Skill_Add);
			AddMoveAnimation (replaceEntity, index, GetMoveDelay(0));
		}
	}
}
