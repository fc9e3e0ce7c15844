/*
 * AddSpecial looks up the item at the index and passes it straight to InitSpecial, without the
 * base class's board write afterwards.
 */
using Entitas;
using Alsanor.Utils;
using strange.extensions.command.impl;

namespace Alsanor.Hex4{
	public class ReplaceSkillCrossLineCompanion : SkillPlaceSpecialCompanion
	{
		protected override void AddSpecial (int index)
		{
			Entity item = board.GetItemAt (LayerId.Items, index);
			InitSpecial(item, index);
		}
		
		protected override void InitSpecial (Entity item, int index)
		{

		}
	}

}
