/*
 * StrangeIoC signal with no payload, dispatched purely as a notification.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class InitInputSignal : Signal
	{
	}
}
