/*
 * Same as FullScreenScaleAdjust, but the 640 by 1024 reference is fixed in private fields instead
 * of being set in the inspector.
 */
using UnityEngine;

public class FullScreenSpriteAdjust : MonoBehaviour
{
    private float device_width;
    private float device_height;
    private float standard_width = 640;
    private float standard_height = 1024;
    public FullScreenSpriteAdjust()
    {

    }
    
    public void Awake()
    {
       
        device_width = Screen.width;
        device_height = Screen.height;
        SpriteAdjust();
    }
    private void SpriteAdjust()
    {
        float tmp = standard_width / standard_height;
        float orginAspect = device_width / device_height;
        float adjustWidth=1,adjustHeight=1;
        if (orginAspect < tmp)
        {
           // For example, a 0.5625 screen gives 0.5625 / 0.625 = 0.9 on both axes, while a wider
           // screen resets x and y to 1.
           adjustWidth =adjustHeight= orginAspect / tmp;
        }
        gameObject.transform.localScale = new Vector3(adjustWidth,adjustHeight, gameObject.transform.localScale.z); 

    }

}
