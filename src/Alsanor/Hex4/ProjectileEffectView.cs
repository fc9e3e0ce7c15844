/*
 * Places a projectile effect at the world origin and starts it from an options dictionary. Rockets
 * follow a random spline whose last node is moved onto the target, and a timer calls the
 * projectile's arrival handler after the computed duration. Hands are simply placed at the target.
 * The effect is removed one second after that duration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalveTor;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class ProjectileEffectView : EffectView
	{
		const float EFFECT_DURATION = 1f;
		public ProjectileView projectile;
		/// <summary>
		/// Indexes 0 to 3 are chosen by the target's quadrant in GetRandomSplineFromSection, and
		/// index 4 supplies the rocket spline, so both methods need at least five entries.
		/// </summary>
		public TrajectoryTargetSection[] sections = new TrajectoryTargetSection[0];

		void Start()
		{
			this.gameObject.transform.position = Vector3.zero;
		}
		public override void Init(IDictionary<string, object> options)
		{
			float dur = GetDuration(options); 
			
			// For example, if duration is 1.2, a Hand gives dur 0.5 and removal after 1.5 s.
			secondsUntilRemove = dur + 1f;

			var type = (ProjectileType)options["type"];
			Vector3 targetPosition = (Vector3)options["targetPosition"] + GlobalConstants.BOARD_OFFSET;
			
			switch (type)
			{
			case ProjectileType.Rocket:
				var spline = GetLinerSpline ();
				if (spline != null) {
					// The final node is overwritten so any chosen curve ends on the shifted
					// target; speed 1/dur makes one traversal take dur seconds, which matches the
					// Invoke delay.
					spline.nodes[spline.nodes.Length-1] = targetPosition;
					projectile.SetType((ProjectileType)options["type"]);
					projectile.SetDepth((int)options["targetDepth"]);
					projectile.SetAnimationSpline (spline, 1f / dur);
					Invoke("OnTargetReached", dur);
				}
				else{
					Debug.Log("No Spline Returned !");
				}
				break;
			case ProjectileType.Hand:
				projectile.SetType((ProjectileType)options["type"]);
				projectile.SetPosition(targetPosition);
				break;
				
			}
		}
		
		/// <summary>
		/// Base duration plus the per-type adjustment from the projectile: a Hand is 0.7 s shorter,
		/// and a Rocket is unchanged.
		/// </summary>
		public override float GetDuration (IDictionary<string, object> options)
		{
			return duration 	+ projectile.GetAnimationDurationByType((ProjectileType)options["type"]);
		}

		public PolyBezier GetRandomSplineFromSection (Vector3 targetPosition)
		{
			// Quadrants: x<0,y<0 gives 0; x<0,y>=0 gives 1; x>=0,y>0 gives 2; x>=0,y<=0 gives 3;
			// points on an axis follow these comparisons.
			if (targetPosition.x < 0) {
				if( targetPosition.y < 0 )
				{
					return sections [0].GetRandom ();
				}
				else
				{
					return sections [1].GetRandom ();
				}
			} else {
				if( targetPosition.y > 0 )
				{
					return sections [2].GetRandom ();
				}
				else
				{
					return sections [3].GetRandom ();
				}
			}
		}

		public PolyBezier GetLinerSpline()
		{
			return sections [4].GetRandom ();
		}
		
		void OnTargetReached()
		{
			projectile.OnTargetReached();
		}
	}
}
