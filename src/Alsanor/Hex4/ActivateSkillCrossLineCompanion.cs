/*
 * Re-initialises the activated cell's item as a cross-line skill item, marks it Activated, and
 * records the matching skill type.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillCrossLineCompanion : SkillPlaceSpecialCompanion
	{
		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActivateCrossLine;
			itemFactory.InitSkillCrossLine (item, index);
			item.AddComponent<Activated> (CId.Activated);
		}
	}

}
