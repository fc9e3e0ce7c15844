using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// UI flow event "caller!event" (caller may be empty), handled by HandleManagedViewEvent.
    /// </summary>
    public class ManagedViewEventSignal : Signal<string>
    {
    }
}
