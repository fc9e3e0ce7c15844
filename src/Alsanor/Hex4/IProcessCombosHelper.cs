/*
 * Processes a list of combos in one call. The delay flag defaults to false.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IProcessCombosHelper
	{
		void Execute(IList<Combo> combs, bool delay = false);
	}
}
