/*
 * Replaces the tapped cell's item with a "Z" item that flies in from the move start index and is
 * tagged as skill-added.
 */
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4{
	public class ReplaceSkillTriLineCompanion : SkillPlaceSpecialCompanion {

		protected override void AddSpecial(int index)
		{
			Entity entity = board.GetItemAt (LayerId.Items, index);
			InitSpecial (entity, index);
		}
		
		protected override void InitSpecial(Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceTriLine;
			Entity target = RemoveItem (index);
			initItem.Dispatch (target, "Z", GetMoveStartIndex(), new InitItemOptionsVO() {initFromLevelData = false});
			item.AddComponent(CId.Companion_Skill_Add);
			AddMoveAnimation(target, index, GetMoveDelay(0));
		}
	}
}
