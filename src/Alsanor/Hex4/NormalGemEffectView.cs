/*
 * Plays a gem effect. If options give a target position, it glides from where it was spawned to
 * that point on the board. Run replays each child Spine skeleton's current animation once. Update
 * then despawns the effect after secondsUntilRemove through the manager that spawned it, as
 * EffectView does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Spine.Unity;

namespace Alsanor.Hex4
{
	public class NormalGemEffectView : EffectView
	{

		private Vector3 startPosition;
		private Vector3 targetPosition;
		
		public NormalGemEffectView(){

		}

		/// <summary>
		/// Interpolates from startPosition to targetPosition. time grows 2.5 per second of
		/// deltaTime, so the move takes about 1 / 2.5 = 0.4 s.
		/// </summary>
		IEnumerator Move()
		{
			float time = 0f;
			yield return new WaitForEndOfFrame();		
			while ( time < 1f ) {
				time += Time.deltaTime * 2.5f;
				// Clamping to 1 makes the last step land exactly on targetPosition instead of
				// overshooting.
				if ( time > 1f )
				{
					time = 1f;
				}
				transform.position = Vector3.Lerp( startPosition, targetPosition, time );

				yield return new WaitForFixedUpdate();		
			}

           
		}

		public override void Init (IDictionary<string, object> options){
			if ( options.ContainsKey( "targetPosition" ) ) {
				// The value has to be a boxed UnityEngine Vector2. Converting it to Vector3 sets z
				// to 0 before BOARD_OFFSET is added.
				Vector3 dstPos = ((Vector2)options["targetPosition"]);
				startPosition = transform.position;
				targetPosition = dstPos + GlobalConstants.BOARD_OFFSET;
				
				StartCoroutine(Move());
			}
		}
		
		public override void Run (float speed = 1)
		{
			_isRunning = true;
			
			// Unlike EffectView.Run, no Animator triggers are set; only Spine skeletons are timed
			// and replayed.
			SkeletonAnimation[] animations = GetComponentsInChildren<SkeletonAnimation>();
			for ( int i = 0; i < animations.Length; i++ )
			{
				animations[ i ].timeScale = 1 / speed;

				StartCoroutine(PlaySpineAnimation(animations[ i ]));
			}
		}
		
	   private IEnumerator PlaySpineAnimation(SkeletonAnimation anim)
      	{
          
			// Waits frame by frame until the skeleton has built its animation state, which can be
			// null right after spawning.
			while (anim.state == null)
			{
			    yield return null;
			}

			// The name is read before track 0 is cleared, then played again from the start without
			// looping.
			string aniName = anim.AnimationName;
			anim.state.ClearTrack(0);
            Spine.TrackEntry entry = GlobalGameFunction.PlaySpineAnimationSafe( anim, aniName, false );
        
      	}
        
		private void Update () {
			if (destroyWhenFinished && _isRunning && secondsUntilRemove > 0)
			{
				_timeElapsed += Time.deltaTime;
				if ( _timeElapsed > secondsUntilRemove )
				{
					_isRunning = false;
					_timeElapsed = 0f;
                    if (GameObjectAndAssetBundleManager.Instance.IsPuzzleEffectSpawned(transform))
                        GameObjectAndAssetBundleManager.Instance.Despawn(transform);
                    else
                        GamePool.instance.Despawn(transform);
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
