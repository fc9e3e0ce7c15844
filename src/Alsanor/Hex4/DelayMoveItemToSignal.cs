/*
 * Signal with four arguments: Entity, int, IMoveTime and bool, in that order.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class DelayMoveItemToSignal : Signal<Entity, int, IMoveTime, bool>
    {
    }
}
