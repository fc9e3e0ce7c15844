/*
 * Event payload carrying the objective progress entries and a completion percentage as a float.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IScoreAndObjectivesUpdatedArgs
	{
		IList<ObjectiveProgress> progress { get; set; }
		float completionPercentage { get; set; }
	}
}
