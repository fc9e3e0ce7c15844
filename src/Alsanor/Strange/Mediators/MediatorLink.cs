using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Strange.Mediators
{
    /// <summary>
    /// Added by MediateView to a mediated view's game object. Views declare their own private
    /// Awake/Start/OnDestroy, which would hide one in their base class, so removal hangs on this
    /// separate component.
    /// </summary>
    internal class MediatorLink : MonoBehaviour
    {
        private readonly List<KeyValuePair<IMediatableView, IMediator>> _mediators = new List<KeyValuePair<IMediatableView, IMediator>>();

        internal bool Has(IMediatableView view)
        {
            foreach (var pair in _mediators)
            {
                if (ReferenceEquals(pair.Key, view))
                {
                    return true;
                }
            }
            return false;
        }

        internal void Add(IMediatableView view, IMediator mediator)
        {
            _mediators.Add(new KeyValuePair<IMediatableView, IMediator>(view, mediator));
        }

        private void OnDestroy()
        {
            var mediators = _mediators.ToArray();
            _mediators.Clear();
            foreach (var pair in mediators)
            {
                pair.Value.OnRemove();
            }
        }
    }
}
