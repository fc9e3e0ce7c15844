/*
 * StrangeIoC signal with no payload; listeners run with no arguments.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class EmptySignal : Signal
	{
	}
}
