/*
 * Each time the object is enabled, fetches the "onGem_hint" AnimationState from the required
 * Animation component, between profiler sample begin and end calls.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	[RequireComponent(typeof(UnityEngine.Animation))]
	public class DefaultBoardItemAnimationCache : MonoBehaviour {
		public DefaultBoardItemAnimationCache() {
		}
		
		private void OnEnable() {
			CacheAnimationState();
		}
		
		private void CacheAnimationState() {
			GlobalUtility.BeginProfilerSample("GetComponent<Animation>() ");
			
			string animationId = "onGem_hint";
			AnimationState aniState = this.GetComponent<UnityEngine.Animation>()[animationId];
			GlobalUtility.EndProfilerSample("GetComponent<Animation>() ");
		}
	}
}
