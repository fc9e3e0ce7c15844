/*
 * StrangeIoC signal carrying one Entitas entity to its listeners.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class ResetItemSignal : Signal<Entitas.Entity>
	{
	}
}
