/*
 * StrangeIoC signal passing a ViewComponent and a string to listeners.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class AddViewComponentSignal : Signal<ViewComponent, string>
	{
	}
}
