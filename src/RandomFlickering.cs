/*
 * Makes a sprite flicker by changing its alpha between minAlpha and maxAlpha. It animates only
 * while the renderer is visible to a camera.
 */
using UnityEngine;


public class RandomFlickering : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    [Range(0, 1f)]
    public float minAlpha = 0.4f;
    [Range(0, 1f)]
    public float maxAlpha = 1f;
    [Range(1, 10)]
    public int Speed = 5;
    
	bool _animateHologram { get; set; }
	
		
	
	void OnBecameVisible() {
		_animateHologram = true;
	}

	void OnBecameInvisible ()
	{
		if (_animateHologram == true) {
			_animateHologram = false;
		}
	}

    void FixedUpdate ()
	{
		if (_animateHologram == true) {
			Color color = spriteRenderer.color;
			// Perlin noise sampled along Time.time * Speed gives smooth values roughly from 0 to
			// 1, which are mapped to the alpha range. A higher Speed flickers faster.
			color.a = Mathf.Lerp (minAlpha, maxAlpha, Mathf.PerlinNoise(Time.time*Speed,0.5f));
			spriteRenderer.color = color;
		}
    }
}
