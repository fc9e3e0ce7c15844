using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Base of the views an OrientatedMediator wires; orientatedView is the view holding it.
    /// </summary>
    public abstract class WireableView : MonoBehaviour, IWireableView
    {
        public string viewId { get; set; }

        public IOrientatedView orientatedView { protected get; set; }

        /// <summary>
        /// Called by the mediator's RefreshView; a view redraws its state here.
        /// </summary>
        public virtual void Refresh()
        {
        }

        public virtual void HideWhenLoading()
        {
            gameObject.SetActive(false);
        }

        public virtual void ShowAfterLoading()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The base view takes no input lock, so there is nothing to release.
        /// </summary>
        public virtual void UnlockUI()
        {
        }
    }
}
