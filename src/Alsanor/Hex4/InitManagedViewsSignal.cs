using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Runs InitManagedViews: finds or creates the UI flow screens and mediates them.
    /// </summary>
    public class InitManagedViewsSignal : Signal
    {
    }
}
