/*
 * Signal taking an entity, a string, an int and InitItemOptionsVO.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
	public class InitItemSignal : Signal<Entitas.Entity, string, int, InitItemOptionsVO>
	{
	}
}
