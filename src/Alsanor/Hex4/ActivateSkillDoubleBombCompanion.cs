/*
 * Re-initialises the activated cell's item as a double skill bomb, marks it Activated, and records
 * the matching skill type.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillDoubleBombCompanion : SkillPlaceSpecialCompanion
	{

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActovateDoubleBomb;
			itemFactory.InitSkillDoubleBomb (item, index);
			item.AddComponent<Activated> (CId.Activated);
		}
	}

}
