/*
 * Marks a wheel light with its color; WheelLightsCollectionView matches lights by this field.
 */
using UnityEngine;


namespace Alsanor.Hex4
{
	public class WheelLightView : MonoBehaviour {
	    
		public ColorId color;
		
	}
}
