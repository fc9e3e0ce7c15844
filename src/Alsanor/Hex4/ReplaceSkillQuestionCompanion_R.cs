/*
 * Turns randomly chosen normal gems into question boxes that fly in from the move start index. The
 * count comes from the skill's param_1, and each box is assigned the spawn set named in param_3.
 * No target cell is used, and afterwards the boost-animation phase is entered, not the base
 * handling phase.
 */
using System.Collections.Generic;
using Entitas;
using DG.Tweening;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4{
	public class ReplaceSkillQuestionCompanion_R : SkillPlaceSpecialCompanion {
		[Inject]
		public IColors colors { get; set; }

		/// <summary>
		/// Ignores the tapped index and assigns skillType only after the replacement runs.
		/// </summary>
		protected override void AddSpecial(int index)
		{
			InitSpecial (null, 0);
			skillType = CompanionTypeId.S_ReplaceQuestion;
		}

		protected override void InitSpecial(Entity item, int index)
		{
			ISkill skill = skillDic.getSkillByID (companion.skillID);
			int replaceCount = skill.param_1;
			string setName = skill.param_3;

			IEnumerable<Entity> colorItems = board.FindItemsWithComponent (LayerId.Items, CId.ItemColor);
			List<int> allColorIndex = new List<int> ();
			GetNormalGems (colorItems, allColorIndex);
			List<int> randomGemIndices = new List<int>();
			AddFlyIndices(allColorIndex,randomGemIndices,replaceCount);

			int iIndex = 0, randomIndex = 0;
			for(iIndex = 0; iIndex < randomGemIndices.Count; iIndex++)
			{
				randomIndex = randomGemIndices[iIndex];
				Entity randomGem = board.GetItemAt (LayerId.Items, randomIndex);
				ItemColor itemColor = randomGem.GetComponent<ItemColor>(CId.ItemColor);
				// Each box keeps the replaced gem's color. If the gem has none, a random color is
				// used.
				ColorId	toColor = ColorId.Color0;
				if (itemColor != null )
				{
					toColor = itemColor.id;
				}else{
					toColor = colors.GetRandColor ();
				}

				randomGem = RemoveItem (randomIndex);
				itemFactory.InitQuestionBox (randomGem, GetMoveStartIndex (), toColor);
				randomGem.AddComponent(CId.Companion_Skill_Add);
				SpawnSet questionSet = randomGem.AddComponent<SpawnSet>(CId.SpawnSet);
                questionSet.spawnSetName = setName;
				// Passing the loop position staggers the fly-in of each box.
				AddMoveAnimation(randomGem, randomIndex, GetMoveDelay(iIndex));
			}
		}
		
		protected override void EnterHandleItemsPhase()
		{
			phases.Enter (PhaseType.RenderBoostAnimation);
		}
	}
}
