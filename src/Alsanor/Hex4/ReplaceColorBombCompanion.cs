/*
 * Swaps up to param_1 randomly chosen plain colored gems for one kind of special gem, picked by
 * the skill's param_3 code. Each new gem flies in from a fixed start index with a staggered delay.
 * Each kind gets its own fixed color, whatever the color of the gem it replaces. AddSpecial skips
 * the base class's board write, and the items phase goes straight to RenderBoostAnimation.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{


	public class ReplaceColorBombCompanion : SkillPlaceSpecialCompanion
	{
		/// <summary>
		/// These codes are compared with skill.param_3 to choose which itemFactory Init call
		/// rebuilds each target.
		/// </summary>
		private const string TYPE_BOMB = "p";
		private const string TYPE_BULLET = "h";
		private const string TYPE_STAR = "t";
		private const string TYPE_TRIBULLET = "y";
		private const string TYPE_RAINBOW = "l";

		[Inject]
		public IColors colors { get; set; }

		protected override void AddSpecial (int index)
		{
			InitSpecial(null, 0);
			skillType = CompanionTypeId.S_ReplaceChar;
		}

		protected override void InitSpecial (Entity item, int index)
		{
			ISkill skill = skillDic.getSkillByID(companion.skillID);
			int hitNum = skill.param_1;
			string gemType = skill.param_3;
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

				Entity target = null;

				// RemoveItem returns the same entity with all of its components stripped, so the
				// matching Init call below rebuilds it in place.
				target = RemoveItem (receiveIndex);

				if(gemType == TYPE_BOMB)
				{
					itemFactory.InitColorBomb(target, GetMoveStartIndex (), ColorId.Color5);
				}
				else if(gemType == TYPE_BULLET)
				{
					itemFactory.InitColorBullet(target, GetMoveStartIndex (), ColorId.Color4, 0);
				}
				else if(gemType == TYPE_RAINBOW)
				{
					itemFactory.InitColorRainbow(target, GetMoveStartIndex (), ColorId.Color0);
				}
				else if(gemType == TYPE_STAR)
				{
					itemFactory.InitColorStar(target, GetMoveStartIndex (), ColorId.Color3);
				}
				else if(gemType == TYPE_TRIBULLET)
				{
					itemFactory.InitColorTribullet(target, GetMoveStartIndex (), ColorId.Color2, 0);
				}

				target.AddComponent(CId.Companion_Skill_Add);
				AddMoveAnimation (target, receiveIndex, GetMoveDelay(i));
			}
		}

		protected override void EnterHandleItemsPhase ()
		{
			phases.Enter(PhaseType.RenderBoostAnimation);
		}
	}

}
