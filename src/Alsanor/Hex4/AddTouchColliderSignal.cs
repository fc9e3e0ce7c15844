/*
 * StrangeIoC signal dispatching two floats and an int, in that order.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class AddTouchColliderSignal : Signal<float, float, int>
	{
	}
}
