/*
 * Signal carrying one Entitas Entity reference to its listeners.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class CleanUpLeakedSignal : Signal<Entity>
    {
    }
}
