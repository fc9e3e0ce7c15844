/*
 * Payload-free signal; dispatching it calls its listeners without arguments.
 */
using Entitas;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class EnterSwitcherSystemSignal : Signal
    {
    }
}
