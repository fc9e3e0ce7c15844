using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	/// <summary>
	/// This commmand ensures that no leaked components will remain in the system when new game phase starts.
	/// Ideally this command should never need to remove a component. To ensure this, use mechanics in this command to
	/// remove components that leaked earlier in the phase quickly.
	/// </summary>
	public class CleanUpLeakedComponents : Command
	{
		[Inject] public IBoard board { get; set; }

		public override void Execute()
		{
			RemoveUnusedAnimationDelays();
		}

		/// <summary>
		/// Removes ItemEventsBaseDelay from every item so an old delay cannot offset the next
		/// phase's animations.
		/// </summary>
		private void RemoveUnusedAnimationDelays()
		{
			int boardCount = board.count;
			for (int index = 0; index < boardCount; index++)
			{
				Entity item = board.GetItemAt(LayerId.Items, index);
				if (item != null)
				{
					item.PreventComponent(CId.ItemEventsBaseDelay);
				}
			}
		}
	}
}
