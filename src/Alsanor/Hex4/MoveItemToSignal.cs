/*
 * StrangeIoC signal carrying an entity, an int, a float and a bool.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4
{
	public class MoveItemToSignal : Signal<Entitas.Entity, int, float, bool>
	{
	}
}
