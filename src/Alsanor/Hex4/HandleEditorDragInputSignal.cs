/*
 * StrangeIoC signal that delivers a single PairData value per dispatch.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class HandleEditorDragInputSignal : Signal<PairData>
	{
	}
}
