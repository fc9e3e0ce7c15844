/*
 * Plays a bomb explosion without configuring anything from options. Run only marks it running, and
 * Update adds frame time until it passes secondsUntilRemove, then resets the timer and returns the
 * object to GamePool.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class BombExplodingEffectView : EffectView
	{
		public BombExplodingEffectView ()
		{
		}
		
		public override void Init (IDictionary<string, object> options)
		{
		}

		public override void Run (float speed = 1)
		{
			// Unlike EffectView.Run, this sets no Animator triggers and no Spine time scales.
			_isRunning = true;
		}

		private void Update () {
			if (destroyWhenFinished && _isRunning && secondsUntilRemove > 0)
			{
				_timeElapsed += Time.deltaTime;
				if ( _timeElapsed > secondsUntilRemove )
				{
					_isRunning = false;
					_timeElapsed = 0f;
					GamePool.instance.Despawn( transform );
				}
			}
		}

		public virtual float GetDuration (IDictionary<string, object> options)
		{
			return duration;
		}

		public virtual float GetSecondsUntilRemove (IDictionary<string, object> options)
		{
			return secondsUntilRemove;
		}
	}
}
