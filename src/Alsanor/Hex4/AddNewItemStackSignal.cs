/*
 * StrangeIoC signal whose listeners receive a single int argument.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class AddNewItemStackSignal : Signal<int>
	{
	}
}
