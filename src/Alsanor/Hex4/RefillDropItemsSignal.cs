/*
 * Argument-less signal; dispatching it triggers listeners without any payload.
 */
using Alsanor.Hex4;
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class RefillDropItemsSignal : Signal
    {
    }
}
