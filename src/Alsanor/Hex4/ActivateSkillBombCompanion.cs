/*
 * Re-initialises the activated cell's item as a skill bomb, marks it Activated, and records the
 * matching skill type.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillBombCompanion : SkillPlaceSpecialCompanion
	{

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActivateBomb;
			itemFactory.InitSkillBombOne (item, index);
			item.AddComponent<Activated> (CId.Activated);
		}
	}

}
