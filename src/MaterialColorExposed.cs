/*
 * Every frame, in the editor too, copies color into this renderer's material so the colour can be
 * animated.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MaterialColorExposed : MonoBehaviour {
	
	public Color color;
	
	void Update () {
		GetComponent<Renderer>().material.color = color;
	}
}
