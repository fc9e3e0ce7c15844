/*
 * Payload-free signal; listeners are invoked with no data on Dispatch().
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HandleMagnetoAnimationDoneSignal : Signal
    {
    }
}
