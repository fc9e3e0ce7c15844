/*
 * Payload-free signal; listeners run with no arguments on Dispatch().
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class PrepareNextMoveSignal : Signal
    {
    }
}
