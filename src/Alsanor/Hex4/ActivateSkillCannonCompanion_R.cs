/*
 * Replaces up to param_1 randomly chosen plain colored gems with cannon gems that fly in from a
 * fixed start index, and each cannon gem keeps the color of the gem it replaces. AddSpecial skips
 * the base class's board write and sets the skill type only after InitSpecial has run. The items
 * phase goes straight to RenderBoostAnimation.
 */
using Entitas;
using Alsanor.Utils;
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ActivateSkillCannonCompanion_R : SkillPlaceSpecialCompanion
	{
		[Inject]
		public IColors colors{ get; set; }

		protected override void AddSpecial (int index)
		{
			InitSpecial(null, 0);
			skillType = CompanionTypeId.S_ActivateCannon_R;
		}
		
		protected override void InitSpecial (Entity item, int index)
		{
			ISkill skill = skillDic.getSkillByID(companion.skillID);
			int hitNum = skill.param_1;
			/// move the gems from board to top
			IEnumerable<Entity> normalGems = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
			List<int> allNormalIndexCopy = new List<int> ();
			GetNormalGems(normalGems, allNormalIndexCopy);
			
			/// get the final indices
			List<int> flyIndex = new List<int>();
			AddFlyIndices(allNormalIndexCopy, flyIndex, hitNum);
			
			int receiveIndex = 0;
			for (int i = 0; i < flyIndex.Count; i++)
			{
				receiveIndex = flyIndex[i];
				
				Entity target = board.GetItemAt (LayerId.Items, receiveIndex);
				ItemColor tColor = target.GetComponent<ItemColor> (CId.ItemColor);
				
				// The target's own color is kept, and a random palette color is used only when the
				// target carries no ItemColor.
				ColorId cid = ColorId.Color0;
				if (tColor != null)
				{
					cid = tColor.id;
				}
				else
				{
					cid = colors.GetRandColor();
				}
				
				// The color must be read before this call, because RemoveItem strips every
				// component from the entity.
				target = RemoveItem (receiveIndex);
				itemFactory.InitCannonGem (target, GetMoveStartIndex (), cid, 7);
				target.AddComponent(CId.Companion_Skill_Add);
				AddMoveAnimation (target, receiveIndex, GetMoveDelay(i));
				target.EnsureComponent<Activated> (CId.Activated);
			}
		}

		protected override void EnterHandleItemsPhase ()
		{
			phases.Enter(PhaseType.RenderBoostAnimation);
		}
	}

}
