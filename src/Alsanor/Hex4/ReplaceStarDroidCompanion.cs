/*
 * Replaces the tapped cell's item with a star item ("S") that flies in from the move start index.
 */
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ReplaceStarDroidCompanion :SkillPlaceSpecialCompanion
	{
		protected override void AddSpecial (int index)
		{
			Entity entity = board.GetItemAt (LayerId.Items, index);
			InitSpecial (entity, index);
			// InitSpecial sets skillType to StarDroid. This assignment runs after it, so
			// S_ReplaceStarDroid is the final value.
			skillType = CompanionTypeId.S_ReplaceStarDroid;
		}

		protected override void InitSpecial (Entity item_, int index)
		{
			skillType = CompanionTypeId.StarDroid;
			Entity item = RemoveItem (index);
			initItem.Dispatch (item, "S", GetMoveStartIndex(), new InitItemOptionsVO() {initFromLevelData = false});
			
			item.AddComponent(CId.Companion_Skill_Add);
			AddMoveAnimation (item, index, GetMoveDelay(0));
		}
	}
}
