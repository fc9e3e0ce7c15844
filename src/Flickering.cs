/*
 * Each frame, sets the light to alphaOff with a chance of about flickerRate, and otherwise to
 * alphaOn.
 */
using UnityEngine;

public class Flickering : MonoBehaviour
{

		public UISprite lightOn;
		public float flickerRate;
		public float alphaOn;
		public float alphaOff;

		void Update ()
		{
		
				lightOn.alpha = Random.value > flickerRate ? alphaOn : alphaOff;
		
		}
		
}
