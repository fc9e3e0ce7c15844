/*
 * Argument-less StrangeIoC signal; Dispatch() runs its listeners.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HandleSpawnClimberSignal : Signal
    {
    }
}
