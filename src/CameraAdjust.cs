/*
 * On Awake, sets the orthographic size of the camera on this object from the screen aspect,
 * compared against a reference of 640 by 1024.
 */
using UnityEngine;

public class CameraAdjust: MonoBehaviour
{
    private float device_width;
    private float device_height;
    public float standard_width=640;
    public float standard_height=1024;
   
    public  CameraAdjust()
    {
    }
   
    public  void Awake ()
	{
		 device_width=Screen.width;
		 device_height=Screen.height;
       SetCameraSize();
    }

    private void SetCameraSize()
    {
       float scale =0.0f;
        float tmp = standard_width / standard_height;
        float orginAspect = device_width / device_height;
        // Only screens narrower than the reference are changed. For example, 0.5625 against 0.625
        // sets the size to about 1.11. Wider screens keep the size set in the inspector.
        if (orginAspect < tmp)
        {
            scale = tmp / orginAspect;
            GetComponent<Camera>().orthographicSize = scale;  
        }
    }
}
