/*
 * Lets an animation drive a UIWidget's size, in edit mode too. Start copies the widget's size into
 * the fields, and Update writes the fields back every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateWidgetSize : MonoBehaviour {
	
	public UIWidget widget;
	
	public float width = 100;
	public float height = 100;
	
	void Start () {
		if (widget != null)
		{
			width = widget.width;
			height = widget.height;
		}
	}
	
	void Update () {
		if (widget != null)
		{
			// The casts truncate, so an animated 99.9 becomes 99.
			widget.width = (int)width;
			widget.height = (int)height;
		}
	}
}
