/*
 * When enabled, finds one object tagged "LoadingBtn" and resets its x and y scale to 1, keeping z.
 * Press messages are accepted but ignored.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class LoadingDefaultButton : MonoBehaviour {
		
		void OnPress(bool isDown){
			if(isDown){
			}
		}
		
		void OnEnable ()
		{
			GameObject go = GameObject.FindGameObjectWithTag("LoadingBtn");
			if ( go != null )
			{
				Vector3 newScale = go.transform.localScale;
				newScale.x = 1f;
				newScale.y = 1f;
				go.transform.localScale = newScale;
			}
		}
		
	}
}
