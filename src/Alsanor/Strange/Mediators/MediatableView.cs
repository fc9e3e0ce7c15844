using UnityEngine;

namespace Alsanor.Strange.Mediators
{
    /// <summary>
    /// Base of the views mediated through MediateViewSignal. The view does not register itself:
    /// whoever holds it (InitManagedViews, HandleManagedViewEvent ...) dispatches the signal of
    /// its context.
    /// </summary>
    public abstract class MediatableView : MonoBehaviour, IMediatableView
    {
        public string viewId { get; set; }
    }
}
