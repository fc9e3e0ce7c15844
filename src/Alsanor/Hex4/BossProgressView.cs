/*
 * Drives a boss health bar from objective progress. UpdateProgress turns the remaining share of
 * the target into a fill fraction. When that fraction changes, it either tweens the bar down over
 * a quarter second or sets the bar at once, then plays the avatar animation and refreshes the
 * avatar sprite.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class BossProgressView : MonoBehaviour
	{
		private const float MIN_BAR_PROGRESS = 0.01f;

		public UISprite bossProgressBar;

		public UISprite avatar;

		public Animation avatarAnimation;

		private float _currentProgress;

		public void UpdateProgress(ObjectiveProgress progressItem)
		{
			if(bossProgressBar != null)
			{
				// This is the remaining share: target 10 with 4 collected gives 0.6. The float
				// cast avoids integer division.
				var newProgress = (float)(progressItem.target - progressItem.collected) / progressItem.target;
				if(newProgress != _currentProgress)
				{
					_currentProgress = newProgress;
					// Maps 0..1 onto 0.01..1 so an empty bar still shows a sliver, turning 0.6
					// into about 0.604. _currentProgress keeps the unmapped value.
					newProgress = Mathf.Lerp(MIN_BAR_PROGRESS, 1, newProgress);
					StopAllCoroutines();

                    // Only decreases animate, and only while the object is active, because a
                    // coroutine cannot start on an inactive object. Increases jump straight to the
                    // new fill.
                    if (newProgress < bossProgressBar.fillAmount && gameObject.activeInHierarchy)
                    {
                        StartCoroutine(AnimateProgress(bossProgressBar.fillAmount, newProgress));
                    }
                    else
                    {
                        bossProgressBar.fillAmount = newProgress;
                    }
                    avatarAnimation.Play();
					SetAvatarExpression();
				}
			}
		}

		private void SetAvatarExpression()
		{
			if(_currentProgress > 0.5f)
			{
                avatar.spriteName = "boss_bar_head01";
            }
			else if(_currentProgress >= 0.25f)
			{
                avatar.spriteName = "boss_bar_head01";
            }
			else if(_currentProgress > 0)
			{
                avatar.spriteName = "boss_bar_head01";
            }
			else
			{
				avatar.spriteName = "boss_bar_head01";
			}
		}

		private IEnumerator AnimateProgress(float from, float to)
		{
			var startTime = Time.time;

			while((Time.time - startTime) * 4f < 1f)
			{
                // With a speed of 4 the loop ends after 0.25 s and the fill is then set
                // exactly to "to".
                bossProgressBar.fillAmount = Mathf.Lerp(from, to, (Time.time - startTime) * 4f);
				yield return new WaitForEndOfFrame();
			}
			bossProgressBar.fillAmount = to;
		}
	}
}
