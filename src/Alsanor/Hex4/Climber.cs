/*
 * Holds the climb flag and the entities that reached the top; Reset clears the list in place,
 * keeping the same instance.
 */
using System.Collections.Generic;
using Alsanor.Utils;
using Entitas;

namespace Alsanor.Hex4
{
	public class Climber : IClimber
	{
		public Climber()
		{
			climbersReachedTop = new List<Entity>();
		}

		public bool shouldClimb { get; set; }
		public IList<Entity> climbersReachedTop { get; private set; }

		[PostConstruct]
		public void Reset()
		{
			shouldClimb = false;
			climbersReachedTop.Clear();
		}
	}
}
