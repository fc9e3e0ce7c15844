/*
 * Moves the clamp to a local position, shows it, and plays the legacy Animation on the clamp
 * child.
 */
using UnityEngine;

public class ClampPosition : MonoBehaviour {
	
	public GameObject clamp;
	
	public void SetPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}
	
	public void Play()
	{
		gameObject.SetActive(true);
		clamp.GetComponent<Animation>().Play();
	}

}
