/*
 * Payload-free signal; Dispatch() notifies its listeners without any data.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class EnterReceivingInputSignal : Signal
    {
    }
}
