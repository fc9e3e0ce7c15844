/*
 * StrangeIoC signal whose listeners receive a single float value.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class LockBoardTapAndDrag : Signal<float>
	{
	}
}
