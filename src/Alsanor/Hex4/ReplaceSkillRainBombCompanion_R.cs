/*
 * Places one rain bomb ("r") on a randomly chosen board cell, ignoring the tapped cell.
 */
using System.Collections.Generic;
using Entitas;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Hex4{
	public class ReplaceSkillRainBombCompanion_R : SkillPlaceSpecialCompanion {

		protected override void AddSpecial(int index)
		{
			InitSpecial (null, 0);
			skillType = CompanionTypeId.S_ReplaceRainBomb_R;
		}
		
		protected override void InitSpecial(Entity item_, int index_)
		{
			#region act

			// Asks the board for one random item on the items layer. Each returned cell is
			// replaced and animated in with the same delay.
			Dictionary<int ,Entity> dicItems = board.FindRandomItemWithComponent(LayerId.Items, 1);
			foreach(int  key in dicItems.Keys)
			{
				Entity target = RemoveItem (key);
				initItem.Dispatch(target, "r", GetMoveStartIndex(), new InitItemOptionsVO() {initFromLevelData = false});
				target.AddComponent(CId.Companion_Skill_Add);
				AddMoveAnimation(target, key, GetMoveDelay(0));
			}

			#endregion
		}
		
	}
}
