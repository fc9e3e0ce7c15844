/*
 * Re-initialises the activated cell's item as a climber in a random round color and tags it
 * HelpClimber. The base AddSpecial then writes the item back to the board.
 */
using Entitas;
using Alsanor.Utils;
using strange.extensions.command.impl;

namespace Alsanor.Hex4{
	public class ReplaceSkillClimberCompanion : SkillPlaceSpecialCompanion
	{
		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceCliber;
			ColorId color = round.GetRandomColor ();

			itemFactory.InitClimber(item, index, color);
			item.EnsureComponent(CId.HelpClimber);
		}
	}

}
