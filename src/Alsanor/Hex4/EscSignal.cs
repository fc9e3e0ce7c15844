using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Back key (Escape) pressed, or the app is quitting.
    /// </summary>
    public class EscSignal : Signal
    {
    }
}
