/*
 * Replaces the tapped cell's item with a rain-bomb item ("r") that flies in from the move start
 * index.
 */
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4{
	public class ReplaceSkillRainBombCompanion : SkillPlaceSpecialCompanion {

		protected override void AddSpecial(int index)
		{
			Entity entity = board.GetItemAt (LayerId.Items, index);
			InitSpecial (entity, index);
		}
		
		protected override void InitSpecial(Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceRainBomb;
			Entity target = RemoveItem (index);
			// The new item is built from the removed entity at the move start index, then
			// AddMoveAnimation carries it to the tapped cell.
			initItem.Dispatch (target, "r", GetMoveStartIndex(), new InitItemOptionsVO() {initFromLevelData = false});
			item.AddComponent(CId.Companion_Skill_Add);
			AddMoveAnimation(target, index, GetMoveDelay(0));
		}
	}
}
