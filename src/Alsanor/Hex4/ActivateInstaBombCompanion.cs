/*
 * Converts the item at the chosen cell into a round bomb, marks it both Companion_Skill_Add and
 * Activated, and tags the skill as InstaBomb.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateInstaBombCompanion: ActivatePlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			skillType = CompanionTypeId.InstaBomb;
			itemFactory.InitRoundBomb(item, index);
            item.AddComponent(CId.Companion_Skill_Add);
			item.AddComponent<Activated>(CId.Activated);
        }
    }
}
