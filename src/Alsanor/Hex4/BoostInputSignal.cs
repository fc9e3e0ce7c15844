/*
 * StrangeIoC signal carrying an IBoost, an int and another Signal instance.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class BoostInputSignal : Signal<IBoost, int, Signal>
	{
	}
}
