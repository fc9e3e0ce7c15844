/*
 * Empty class with only a parameterless constructor and no state.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class AppMediator
	{
		public AppMediator()
		{

		}
	}
}
