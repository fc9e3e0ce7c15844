using System;
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Base of the views of the managed UI flow: ManagedMediator shows the view while its screen
    /// is visible in the flow and hides it otherwise. A view has one layout, so it is its own
    /// current view and ignores the orientation.
    /// </summary>
    public abstract class ManagedView : WireableView, IManagedView
    {
        public event Action wireUp;

        public IUITransitionState uiTransitionState { protected get; set; }

        public IMediatableView currentView
        {
            get { return this; }
        }

        public void SetOrientation(ScreenOrientation orientation)
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide(Action callback)
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The views have no animations: the callback follows at once.
        /// </summary>
        public void TriggerAnimation(string animationTrigger, bool delayStart = false, Action callback = null)
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
