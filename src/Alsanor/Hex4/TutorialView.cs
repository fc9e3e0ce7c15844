/*
 * Animates a helping-hand sprite to demonstrate a tap or a swipe. While enabled, the view
 * registers itself as the mediator's tutorialView. AnimateHelpingHand uses only the first two
 * waypoints. Identical points play a click animation and leave the hand still. Different points
 * play a swipe, and Update moves the hand between them, pauses, and repeats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Utils;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
	public class TutorialView : MonoBehaviour
	{
		public SpriteRenderer helpingHand;

		private readonly Vector2F _offsetVector = new Vector2F{ x = GlobalConstants.BOARD_OFFSET.x, y = GlobalConstants.BOARD_OFFSET.y };
		private float _animationDuration = 1.0f;
		private float _animationWaitDuration = 1.5f;

		// MUTABLE RUNTIME STATE
		private IList<Vector2F> _waypoints;
		private Vector2F _progressVector;
		private float _animationProgress;
		private float _animationWaitTimeElapsed;
		private bool _animateHand;

		void OnEnable()
		{
			GameMediator_UGUI.Instance.tutorialView = this;
		}

		void OnDestroy()
		{
		}

		void OnDisable()
		{
			GameMediator_UGUI.Instance.tutorialView = null;
		}

		void Update()
		{
			if (_animateHand)
			{
				// Progress runs from 0 to 1 over one second. On the frame it passes 1 the position
				// update is skipped, so the hand rests slightly short of the end; for example,
				// progress goes from 0.98 to 1.03. The hand then waits 1.5 s and restarts from the
				// first waypoint.
				_animationProgress += Time.deltaTime / _animationDuration;

				if (_animationProgress > 1f)
				{
					_animationWaitTimeElapsed += Time.deltaTime;
					if (_animationWaitTimeElapsed > _animationWaitDuration)
					{
						ResetAnimationProgress();
					}
				}
				else
				{
					UpdateHelpingHandPosition();
				}
			}
		}


		private void ResetAnimationProgress()
		{
			_animationProgress = 0f;
			_animationWaitTimeElapsed = 0f;
		}
	
		private void UpdateHelpingHandPosition()
		{
			// The global board offset is added on top of the interpolated point.
			Vector2F posVector = _waypoints[0] + _progressVector * _animationProgress + _offsetVector;

			var p = helpingHand.transform.localPosition;
			helpingHand.transform.localPosition = new Vector3(posVector.x, posVector.y, p.z);
		}

		public void AnimateHelpingHand(IList<Vector2F> waypoints)
		{
			// Fewer than two waypoints leave the hand unchanged.
			bool assert = Log.Assert (waypoints.Count > 1, "Not enought waypoints to animate helping hand", string.Empty);
			if (!assert) {
				return;
			}
			helpingHand.gameObject.SetActive(true);
			var animator = helpingHand.GetComponent<Animator>();
			if (waypoints[0].x == waypoints[1].x && waypoints[0].y == waypoints[1].y)
			{
				_animateHand = false;
				animator.SetTrigger("click");
			}
			else
			{
				_animateHand = true;
				animator.SetTrigger("swipe");
			}

			var p = helpingHand.transform.localPosition;
			helpingHand.transform.localPosition = new Vector3(waypoints[0].x, waypoints[0].y, p.z);

			_progressVector = waypoints[1] - waypoints[0];
			_waypoints = waypoints;

			ResetAnimationProgress();
			UpdateHelpingHandPosition();
		}

		public void HideHelpingHand()
		{
			helpingHand.gameObject.SetActive(false);
			_animateHand = false;
		}
	}
}
