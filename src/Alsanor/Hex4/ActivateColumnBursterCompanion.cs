/*
 * Turns the item at the chosen cell into a tri-line bomb, marks it Activated and tags the skill as
 * ColumnBurster.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class ActivateColumnBursterCompanion : SkillPlaceSpecialCompanion
    {
		protected override void InitSpecial(Entity item, int index)
		{
			skillType = CompanionTypeId.ColumnBurster;
			itemFactory.InitTriLineBomb(item, index);
			item.AddComponent<Activated>(CId.Activated);
		}
    }
}
