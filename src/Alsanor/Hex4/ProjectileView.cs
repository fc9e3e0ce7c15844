/*
 * Shows one projectile variant, a clamp for Hand or a plunger for Rocket, and drives it. SetType
 * picks the object that later calls act on. SetDepth and SetPosition configure that object, and
 * SetAnimationSpline gives a curve to the PolyBezierAnimator. OnTargetReached plays the object's
 * legacy Animation and hides the object when the clip ends. SetType must come before the other
 * calls.
 */
using UnityEngine;
using GalveTor;

namespace Alsanor.Hex4
{
	public class ProjectileView : MonoBehaviour 
	{
		public ParticleSystem           tail;

		public GameObject               hand;
		public GameObject               rocket;
        
        public PlungerSelector           plunger;
        public ClampPosition            clamp;

		public PolyBezierAnimator splineAnimator;
		/// <summary>
		/// Set by SetType; it stays null for other types, and then SetPosition and SetDepth do
		/// nothing.
		/// </summary>
		GameObject current;
		
		void Awake ()
		{
			hand.SetActive (false);
			rocket.SetActive (false);
			plunger.gameObject.SetActive(false);
			
			splineAnimator = GetComponent<PolyBezierAnimator> ();
			// The handler unsubscribes itself on its first call, so the chosen object is activated
			// only when the first spline animation starts.
			splineAnimator.onStarted += onSplineAnimationStarted;
		}

		void onSplineAnimationStarted()
		{
			splineAnimator.onStarted -= onSplineAnimationStarted;
			current.SetActive (true);
		}
		
		public void SetType (ProjectileType type)
		{
			if (type == ProjectileType.Hand) {
				current = clamp.gameObject;
			} else if (type == ProjectileType.Rocket) {
				current = plunger.gameObject;
			}
		}

		public void SetPosition (Vector3 pos)
		{	
			if (current != null) {
                ClampPosition clamp = current.GetComponent<ClampPosition>();
				
                if(clamp != null)
                {
                    clamp.SetPosition(pos);
                    clamp.Play();
                }
			}
		}
		
		public void SetDepth (int depth)
		{			
			if (current != null) {
				PlungerSelector selector = current.GetComponent<PlungerSelector>();
				if( selector != null) {
					selector.SetArrow(depth);
				}
			}
		}

		public void OnTargetReached()
		{
			// If the object has an Animation with clips, its default clip plays and the object is
			// deactivated after the clip's length; the message is sent in either case.
			if((current.GetComponent<Animation>() != null)&&(current.GetComponent<Animation>().GetClipCount() >0)){
				current.GetComponent<Animation>().Play ();
				Invoke ("OnAnimationFinished", current.GetComponent<Animation>().clip.length);
			}
			
			current.SendMessage ("OnTargetReached", SendMessageOptions.DontRequireReceiver);
			tail.enableEmission = false;
		}

		public void SetAnimationSpline (PolyBezier spline, float speed)
		{
			splineAnimator.curveToFollow = spline;
			splineAnimator.speed = speed;
		}

		/// <summary>
		/// This negative value makes ProjectileEffectView.GetDuration 0.7 s shorter for hands.
		/// </summary>
		public float GetAnimationDurationByType (ProjectileType type)
		{
			if (type == ProjectileType.Hand) {
				return (-0.7f);
			}
			
			return 0;
		}

		void OnAnimationFinished ()
		{
			current.SetActive (false);
		}
	}
}
