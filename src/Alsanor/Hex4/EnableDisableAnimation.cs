/*
 * Plays the object's default legacy Animation clip when it is enabled and stops it when it is
 * disabled. It does nothing if there is no Animation component.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class EnableDisableAnimation : MonoBehaviour {

		void OnEnable(){
			if (GetComponent<Animation>()) {
				GetComponent<Animation>().Play();
			}
		}
		
		void OnDisable(){
			if (GetComponent<Animation>()) {
				GetComponent<Animation>().Stop();
			}
		}
	}
}
