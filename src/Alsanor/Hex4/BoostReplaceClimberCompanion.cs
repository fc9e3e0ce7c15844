/*
 * Turns the activated cell's item into a climber of a random round colour and marks it
 * HelpClimber.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class BoostReplaceClimberCompanion : BoostPlaceSpecialCompanion
	{
		protected override void InitSpecial(Entity item, int index)
		{
			ColorId color = round.GetRandomColor(false);
			itemFactory.InitClimber(item, index, color);
			item.EnsureComponent<HelpClimber>(CId.HelpClimber);
		}
	}
}
