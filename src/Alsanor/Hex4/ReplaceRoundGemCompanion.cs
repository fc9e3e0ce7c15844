/*
 * Replaces the activated cell and its neighbors with Color5 gems that fly in, skipping cells that
 * fail the placement test.
 */
using System;
using System.Collections.Generic;
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ReplaceRoundGemCompanion : SkillPlaceSpecialCompanion
	{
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
		
		protected override void AddSpecial (int _index)
		{
			Entity entity = null;
			Entity entityCover = null;
			int index = 0;
			
			// The neighbor list is copied, and the center is added unless already present, so it
			// is processed once.
			IList<int> neighborsIndices = new List<int>(board.GetNeighborIndices (_index));
			
			if( !neighborsIndices.Contains(_index))
			{
				neighborsIndices.Add(_index);
			}

			for (int i = 0; i < neighborsIndices.Count;i++) {
				
				index = neighborsIndices [i];
				entity = board.GetItemAt (LayerId.Items, index);
				entityCover = board.GetItemAt (LayerId.Covers, index);
				
				if (!itemHelper.IsStopDestroying (index) && entity.HasComponent (CId.ItemColor)
				    && !entity.HasComponent (CId.Key)) {
					
					InitSpecial (entity, index);
				}
			}
		}


		/// <summary>
		/// Like the column version, but the gem is Color5, and all gems share the delay
		/// GetMoveDelay(0).
		/// </summary>
		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceRoundBlueGem;
			Entity replaceEntity = RemoveItem (index);
			itemFactory.InitNormalGem (replaceEntity, GetMoveStartIndex(), ColorId.Color5);
			replaceEntity.AddComponent(CId.Companion_Skill_Add);
			AddMoveAnimation (replaceEntity, index, GetMoveDelay(0));
		}
	}
}
