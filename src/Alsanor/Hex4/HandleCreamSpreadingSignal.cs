/*
 * Payload-free signal; listeners run with no arguments when it is dispatched.
 */
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class HandleCreamSpreadingSignal : Signal
    {
    }
}
