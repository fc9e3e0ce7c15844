/*
 * Payloadless StrangeIoC signal; listeners take no arguments when it fires.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class UnbindCrossContextSignal : Signal
	{
	}
}
