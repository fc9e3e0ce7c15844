/*
 * Re-initialises the activated cell's item through InitSkillDDBomb, marks it Activated, and
 * records the matching skill type.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillDDBombCompanion : SkillPlaceSpecialCompanion
	{

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActivateDDBomb;
			itemFactory.InitSkillDDBomb (item, index);
			item.AddComponent<Activated> (CId.Activated);
		}
	}

}
