/*
 * StrangeIoC signal delivering one PairData value to its listeners.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class HandleDragInputSignal : Signal<PairData>
	{
	}
}
