/*
 * Changes no item. It sets remainingMoves to 3 when FindRandomItemWithComponent on the items layer
 * returns any result. AddSpecial skips the base class's board write.
 */
using Entitas;
using Alsanor.Utils;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class ReplaceSkillBombCompanion_RS : SkillPlaceSpecialCompanion
	{
		protected override void AddSpecial (int index)
		{
			InitSpecial(null, 0);
			skillType = CompanionTypeId.S_ReplaceBomb_R3_S3;
		}
		
		protected override void InitSpecial (Entity _item, int index)
		{
			var result = board.FindRandomItemWithComponent (LayerId.Items, 3);
			if (result.Count > 0) {
				companion.remainingMoves = 3;
			}
		}
	}
}
