/*
 * Spirals a piece into a board position. On a SpiralIn event with a target, the offset from the
 * target becomes a radius and a start angle. A coroutine waits out the event delay plus 0.2 s, and
 * Update then shrinks the radius while advancing the angle over 1.5 s. The returned time is
 * duration plus delay, without the extra 0.2 s. The subclass hides a background object first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class SpiralInAnimation : ComponentEventReceiverBase
	{
		float duration = 1.5f;
		float angularSpeed = 2f * Mathf.PI;
		float startDelay = 0.2f;
		
		bool _isAnimating = false;
		Vector3 _startPosition;
		Vector3 _targetPosition;

		float _startTime;
		float _radius;
		float _thetaStart;
		
		/// <summary>
		/// Enabling or disabling clears _isAnimating, so Update stops moving the piece.
		/// </summary>
		void OnEnable()
		{
			_isAnimating = false;
		}
		
		void OnDisable()
		{
			_isAnimating = false;
		}
		
		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			float later = 0.0f;
			
			if(itemEvent.id == ItemEventId.SpiralIn
			&& itemEvent.options.ContainsKey("targetPosition"))
			{
				_startPosition = transform.position;
				// Only x and y come from the option; z comes from BOARD_OFFSET.z and stays fixed
				// for the whole spiral.
				_targetPosition =   (Vector2)itemEvent.options["targetPosition"];
				_targetPosition += GlobalConstants.BOARD_OFFSET;
				
				Vector3 diff = _startPosition - _targetPosition;				

				// Example: an offset of (3,4) from the target gives radius 5 and start angle
				// atan2(4,3) ≈ 0.927 rad; negative angles are moved into 0..2π.
				_radius = (float)Math.Sqrt(diff.x*diff.x + diff.y*diff.y);
				_thetaStart = (float)Math.Atan2(diff.y, diff.x);
				if (_thetaStart < 0) 
				{
					_thetaStart += 2 * Mathf.PI;
				}
				
				StartCoroutine(StartAnimation(itemEvent.delay));
				
				later = duration + itemEvent.delay;
			}
			
			return later;
		}

		IEnumerator StartAnimation(float delay)
		{
			yield return new WaitForSeconds (delay + startDelay);
			
			_startTime = Time.time;
			_isAnimating = true;	
		}

		void Update()
		{
			if(_isAnimating)
			{
				float time = Time.time - _startTime;
				if(time >= duration)
				{
					_isAnimating = false;
				}
				
				// The last frame uses time clamped to duration, so the final position is the one
				// the curves give at their end.
				time = time > duration ? duration : time;

				float theta = _thetaStart + time * Equations.QuadEaseOut(time, duration, 0, angularSpeed);
				float radiusNow = _radius * (1-Equations.QuadEaseIn(time, duration, 0, 1));

				transform.position = new Vector3(_targetPosition.x + radiusNow * Mathf.Cos(theta),
				                                 _targetPosition.y + radiusNow * Mathf.Sin(theta),
				                                 _targetPosition.z);
			}
		}
	}
	
	public class SpiralInAnimation_BackgroundField 	    : SpiralInAnimation
	{
		public override float OnEvent (ItemEvents.Event itemEvent)
		{
			if( itemEvent.id == ItemEventId.SpiralIn
			&& itemEvent.options.ContainsKey("targetPosition"))
			{
				// The background is hidden only for the events the base class animates.
				background.SetActive(false);
			}
			
			return base.OnEvent (itemEvent);
		}

	
		public GameObject background;
	}
}
