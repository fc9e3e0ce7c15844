/*
 * Signal with one int payload delivered to its listeners.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HandleHailstormBoostSignal : Signal<int>
    {
    }
}
