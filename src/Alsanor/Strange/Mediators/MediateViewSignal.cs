using strange.extensions.signal.impl;

namespace Alsanor.Strange.Mediators
{
    /// <summary>
    /// Asks the context that owns this signal to create and register the mediator of the view.
    /// </summary>
    public class MediateViewSignal : Signal<IMediatableView>
    {
    }
}
