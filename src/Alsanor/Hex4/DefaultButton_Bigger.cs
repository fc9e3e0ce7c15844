/*
 * Scales a button up with the "DefaultButton_Bigger" clip when it is pressed down. It also forces
 * x and y scale to 1.57 whenever the object is enabled or disabled, so the button never keeps a
 * size from a clip that was left midway.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class DefaultButton_Bigger : MonoBehaviour
	{
		public static IAudioService audioService;
		
		void OnPress(bool isDown){
			if(isDown){
				// Rewinding to time 0 at speed 1 with WrapMode.Once replays the clip from the
				// start on every press, even one made during playback.
				GetComponent<Animation>()["DefaultButton_Bigger"].speed = 1;
				GetComponent<Animation>()["DefaultButton_Bigger"].time = 0;
				GetComponent<Animation>().wrapMode = WrapMode.Once;
				GetComponent<Animation>().Play("DefaultButton_Bigger");
			}
		}
		
		void OnEnable ()
		{
			// The indexer returns null when the clip is absent, so Stop is only called for a clip
			// that exists.
			if ( GetComponent<Animation>()["DefaultButton_Bigger"] != null )
			{
				GetComponent<Animation>().Stop("DefaultButton_Bigger");
			}
			
			Vector3 newScale = transform.localScale;
			newScale.x = 1.57f;
			newScale.y = 1.57f;
			transform.localScale = newScale;
		}

		void OnDisable ()
		{
			if ( GetComponent<Animation>()["DefaultButton_Bigger"] != null )
			{
				GetComponent<Animation>().Stop("DefaultButton_Bigger");
			}
			
			Vector3 newScale = transform.localScale;
			newScale.x = 1.57f;
			newScale.y = 1.57f;
			transform.localScale = newScale;
		}
    }
}
