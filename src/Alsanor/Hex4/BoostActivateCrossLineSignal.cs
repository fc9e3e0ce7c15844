/*
 * Int-payload signal; each dispatch hands its integer to the listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class BoostActivateCrossLineSignal : Signal<int>
    {

    }
}
