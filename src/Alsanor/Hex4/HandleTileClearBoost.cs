/*
 * A cell is rejected if it appears in itemHelper's stop-destroying list after
 * RemoveHitpointsOverHitpoints has pruned that list; every other cell is selectable.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class HandleTileClearBoost : HandleBoost
	{
		public HandleTileClearBoost()
		{
		}

		[Inject] public IItemHelper itemHelper { get; set; }

		protected override bool IsSelectable(int index)
		{
			List<int> invalidSkillBoostLocations = itemHelper.GetStopDestroyingIndex();
			itemHelper.RemoveHitpointsOverHitpoints(invalidSkillBoostLocations);
			if (invalidSkillBoostLocations.Contains(index))
			{
				return false;
			}
			return true;
		}
	}
}
