/*
 * On Awake, shrinks this object's x and y scale evenly when the screen is narrower than the
 * reference, using reference width and height that can be set in the inspector. The z scale is
 * kept.
 */
using UnityEngine;

public class FullScreenScaleAdjust : MonoBehaviour
{
    private float device_width;
    private float device_height;
   
    public float standard_width = 640;
    public float standard_height = 1024;
    public FullScreenScaleAdjust()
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
           // The scale is the ratio of the two aspects. For example, a 0.5625 screen against the
           // 0.625 reference gives 0.9. Wider screens keep a scale of 1.
           adjustWidth =adjustHeight= orginAspect / tmp;
        }
        gameObject.transform.localScale = new Vector3(adjustWidth,adjustHeight, gameObject.transform.localScale.z); 

    }

}
