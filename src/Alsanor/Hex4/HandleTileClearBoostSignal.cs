/*
 * Single-int signal; listeners receive the integer passed to Dispatch.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HandleTileClearBoostSignal : Signal<int>
    {
    }
}
