/*
 * Turns a RegisterObjective component into objective progress. Its amount is credited to the
 * item's type. An item with a color also adds one to that color's objective and to the victory
 * view's per-move count. The component is then removed so each registration counts once.
 */
namespace Alsanor.Hex4
{
	// doesn't own anything
	public class RegisterObjectivesSystem : Hex4System
	{
		public RegisterObjectivesSystem ()
		{
		}

		[Inject]
		public IObjectives objectives {get; set;}

		[Inject]
		public IActivityConfig activityConfig{ get; set; }

		[Inject]
		public IUIState uiState{ get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.RegisterObjective, CId.ItemType };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			var pos = item.GetComponent<RegisterObjective>(CId.RegisterObjective);
			var itemType = item.GetComponent<ItemType>(CId.ItemType);
			
			objectives.AddType(itemType.id, pos.amount);
			if (item.HasComponent(CId.ItemColor)) {
				var itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
				objectives.AddColor(itemColor.id, 1);
				uiState.victoryView.AddColorCountByOneMove(itemColor.id, 1);
			}

			item.RemoveComponent(CId.RegisterObjective);
		}
	}
}
