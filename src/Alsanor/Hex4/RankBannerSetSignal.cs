/*
 * StrangeIoC signal that passes one string to its listeners.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class RankBannerSetSignal : Signal<string>
	{
	}
}
