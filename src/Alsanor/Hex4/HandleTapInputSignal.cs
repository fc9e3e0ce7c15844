/*
 * Signal carrying a single int argument to every bound listener.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class HandleTapInputSignal : Signal<int>
	{
	}
}
