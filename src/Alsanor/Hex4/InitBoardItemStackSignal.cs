/*
 * StrangeIoC signal carrying an int, a LayerId-to-entity dictionary and a bool.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class InitBoardItemStackSignal : Signal<int, IDictionary<LayerId, Entitas.Entity>, bool>
	{
	}
}
