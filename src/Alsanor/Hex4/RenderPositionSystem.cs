/*
 * Copies the entity's ScreenPosition to its view when UpdateScreenPosition is set, which
 * MoveSystem does after each position write.
 */
namespace Alsanor.Hex4
{
	// doesn't own the view, so no additional components and no ownership flags
	public class RenderPositionSystem : Hex4System
	{
		public RenderPositionSystem ()
		{
		}

		[Inject]
		public IBoard board {get; set;}

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ViewComponent, CId.ScreenPosition, CId.UpdateScreenPosition };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			var pos = item.GetComponent<ScreenPosition>(CId.ScreenPosition);
			float x = pos.x;
			float y = pos.y;

			var viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
			if (viewComponent.view != null) {
				viewComponent.view.UpdatePosition(x, y);
			}
			// The flag is removed even without a view, so it is consumed once per change.
			item.RemoveComponent(CId.UpdateScreenPosition);
		}
	}
}
