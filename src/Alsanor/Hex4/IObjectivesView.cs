/*
 * View that receives objective progress as a write-only list of ObjectiveProgress.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IObjectivesView
	{
		IList<ObjectiveProgress> progress { set; }
	}
}
