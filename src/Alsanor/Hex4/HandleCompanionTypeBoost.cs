/*
 * Lets a tap select any cell except one whose Items-layer entity carries an Invisible component.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class HandleCompanionTypeBoost : HandleBoost
	{
		public HandleCompanionTypeBoost()
		{
		}

		protected override bool IsSelectable(int index)
		{
			Entity item = board.GetItemAt(LayerId.Items, index);
			if (item.HasComponent(CId.Invisible))
			{
				return false;
			}
			return true;
		}
	}
}
