/*
 * Visits every board index and checks the Items-layer entity for a Rotating component.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class RotateCannons : Command
	{
		[Inject]
		public IBoard board { get; set; }

		override public void Execute()
		{
			foreach (var i in board.allIndices)
			{
				var item = board.GetItemAt(LayerId.Items, i);

				if (item.HasComponent(CId.Rotating))
				{
				}
			}
		}
	}
}
