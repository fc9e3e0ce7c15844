/*
 * Controls one wheel layout's lights and its background Spine animation; the number of lights is
 * the color count used in names such as "roulette4" and "roulette4_clash". Reset and OnEnable
 * replay the base animation once the Spine state exists. ActivateColor turns lights on, and
 * SetRemainingColors lights only those not remaining. PlayDissolveAnimation hides every light and
 * returns the clash animation's end time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;


namespace Alsanor.Hex4
{
	public class WheelLightsCollectionView : MonoBehaviour {

		public Spine.Unity.SkeletonAnimation backgroundAnimation;
		
		public WheelLightView[] lights;
		
		public int colorCount { get { return lights.Length; } }

		public float PlayDissolveAnimation()
		{
			foreach(var comp in lights)
			{
				comp.gameObject.SetActive(false);
			}
			
			var aniName = "roulette" + colorCount + "_clash";
			var entry = GlobalGameFunction.PlaySpineAnimationSafe(backgroundAnimation,aniName,false);
			return entry.AnimationEnd;
		}
		
		public void Reset()
		{
			foreach(var comp in lights)
			{
				comp.gameObject.SetActive(false);
			}

			backgroundAnimation.gameObject.SetActive( true );
			
			// A coroutine can only start on an object active in the hierarchy, so the replay is
			// skipped otherwise.
			if( backgroundAnimation.gameObject.activeInHierarchy )
				StartCoroutine( ResetBackgroundAnimation() );
		}
		
		IEnumerator ResetBackgroundAnimation()
		{
			var animationName = "roulette" + colorCount;
			
			// Waits frame by frame until the SkeletonAnimation has built its AnimationState.
			while( backgroundAnimation.AnimationState == null )
				yield return null;
			
			GlobalGameFunction.PlaySpineAnimationSafe(backgroundAnimation, animationName, false);
		}
		
		void OnEnable()
		{
            StartCoroutine( ResetBackgroundAnimation() );
		}
		
		public void ActivateColor(ColorId colorId)
		{
			foreach(var comp in lights)
			{
				if(comp.color == colorId)
				{
					comp.gameObject.SetActive(true);
				}
			}
		}
        
        public void SetRemainingColors(List<ColorId> remainColors)
        {
			foreach(var comp in lights)
			{
                // Remaining colors are turned off and the other colors are lit.
                if(remainColors.Contains( comp.color ))
                {
					comp.gameObject.SetActive(false);
				}
				else
				{
					comp.gameObject.SetActive(true);
				}
			}

        }
	}
}
