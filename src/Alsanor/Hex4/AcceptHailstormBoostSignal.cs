/*
 * Signal with no payload; listeners added through AddListener are invoked on Dispatch().
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class AcceptHailstormBoostSignal : Signal
    {
    }
}
