/*
 * Argument-free StrangeIoC signal used purely as a notification to its listeners.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class PrepareHintSignal : Signal
	{
	}
}
