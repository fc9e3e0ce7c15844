/*
 * Signal passing an Entitas Entity and a bool to its listeners.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HitItemSignal : Signal<Entity, bool>
    {

    }
}
