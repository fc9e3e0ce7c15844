/*
 * Shows or hides the hint arrow. Set toggles the arrow container's active state; when showing, it
 * fires the animator's "hint" trigger and moves the container onto one of four anchor transforms.
 */
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{

    public class ArrowView : MediatableView, IArrowView
    {
        public Animator animator;
        public Transform arrowContainer;
        public Transform positionCompanion;
        public Transform positionBoost1;
        public Transform positionBoost2;
        public Transform positionBoost3;

        public void Set(bool visible, ArrowPostion position)
        {
            NGUITools.SetActive(arrowContainer.gameObject, visible);
            if (visible)
            {
                animator.SetTrigger("hint");
                UpdatePosition(position);
            }
        }

        private void UpdatePosition(ArrowPostion position)
        {
            // The companion anchor is the default, so ArrowPostion.None or any unlisted value
            // lands there.
            Transform positionTransform = positionCompanion;
            switch (position)
            {
                case ArrowPostion.Boost1:
                    positionTransform = positionBoost1;
                    break;
                case ArrowPostion.Boost2:
                    positionTransform = positionBoost2;
                    break;
                case ArrowPostion.Boost3:
                    positionTransform = positionBoost3;
                    break;
            }

            // Only the anchor's world x and y are copied; z is forced to 0.
            arrowContainer.position = new Vector3
            {
                x = positionTransform.position.x,
                y = positionTransform.position.y,
                z = 0,
            };
        }

    }
}
