/*
 * StrangeIoC signal carrying an int and a bool, in that order.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class SetSelectionSignal : Signal<int, bool>
	{
	}
}
