/*
 * Signal without payload; Dispatch() runs its registered listeners.
 */
using Alsanor.Hex4;
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class EnterHandleItemsSignal : Signal
    {
    }
}
