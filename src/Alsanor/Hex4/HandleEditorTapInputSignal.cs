/*
 * StrangeIoC signal whose listeners receive one int on each dispatch.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class HandleEditorTapInputSignal : Signal<int>
	{
	}
}
