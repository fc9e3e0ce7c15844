/*
 * Mediator that adds an on-demand RefreshView to the base IMediator contract.
 */
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IOrientatedMediator : IMediator
	{
		void RefreshView();
	}
}
