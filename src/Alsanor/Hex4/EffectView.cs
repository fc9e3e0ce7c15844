/*
 * Base class for the board effects. Init takes an options dictionary, Run starts child Animators
 * and Spine skeletons, and Update counts down secondsUntilRemove before handing the transform back
 * to whichever pool spawned it. Subclasses read options in Init and share the _isRunning and
 * _timeElapsed state with this countdown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class EffectView : MonoBehaviour
	{
		public EffectId id;
		public EffectViewScope scope;
		/// <summary>
		/// Reported by GetDuration. It is separate from secondsUntilRemove, which drives the
		/// despawn.
		/// </summary>
		public float duration;
		public float secondsUntilRemove;

        public bool poolEffect = false;
        public bool IsCached = true;
        public bool destroyWhenFinished = true;
        public EffectId[] effectsToRemove = new EffectId[0];

        protected float _timeElapsed = 0;
        /// <summary>
        /// Set by Run and cleared when the countdown finishes, so a reused instance needs Run again
        /// before it will despawn again.
        /// </summary>
        protected bool _isRunning = false;
         
        public virtual void Init (IDictionary<string, object> options)
		{
		}

        public virtual void Run (float speed = 1)
		{
			_isRunning = true;

			Animator[] animators = GetComponentsInChildren<Animator>();
			foreach ( var anim in animators )
			{
				// Speed is applied in opposite ways: speed 2 gives Animator speed 2 but Spine
				// timeScale 1 / 2 = 0.5.
				anim.speed = speed;
                anim.SetTrigger( "Run" );
			}
            
			Spine.Unity.SkeletonAnimation[] animations = GetComponentsInChildren<Spine.Unity.SkeletonAnimation>();
			for ( int i = 0; i < animations.Length; i++ )
			{
				animations[ i ].timeScale = 1 / speed;
			}
		}

		private void Update () {
			// secondsUntilRemove of 0 or less, or destroyWhenFinished false, keeps the effect
			// alive until something else removes it.
			if (destroyWhenFinished && _isRunning && secondsUntilRemove > 0)
			{
				_timeElapsed += Time.deltaTime;
				if ( _timeElapsed > secondsUntilRemove )
				{
					_isRunning = false;
					// Resetting here lets a pooled instance start a fresh countdown after its next
					// Run.
					_timeElapsed = 0f;

                    // Returns the transform to the manager that spawned it, either the asset
                    // bundle manager or GamePool.
                    if (GameObjectAndAssetBundleManager.Instance.IsPuzzleEffectSpawned(transform))
                        GameObjectAndAssetBundleManager.Instance.Despawn(transform);
                    else
					    GamePool.instance.Despawn( transform );

				}
			}
		}

        /// please return real animation time length or spark pool will not work!
        public virtual float GetDuration (IDictionary<string, object> options)
		{
			return duration;
		}

		/// please return when false is destroying
		public virtual float GetSecondsUntilRemove (IDictionary<string, object> options)
		{
			return secondsUntilRemove;
		}
	}
}
