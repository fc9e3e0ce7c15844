/*
 * Single-bool signal; listeners receive the value passed to Dispatch.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class ShowBoostsBarSignal : Signal<bool>
    {
    }
}
