/*
 * Single-bool signal; listeners receive the dispatched boolean value.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class UpdateRoundStatsSignal : Signal<bool>
    {
    }
}
