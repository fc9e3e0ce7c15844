/*
 * Declares the two mediator lifecycle hooks, OnRegister and OnRemove.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IMediator_UGUI {

		void OnRegister();
		void OnRemove();
	}
}
