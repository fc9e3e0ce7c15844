/*
 * Captures a region of the rendered screen after the frame finishes, encodes it as PNG, writes it
 * to disk, and then calls an optional completion callback. SetAction stores the callback, and
 * CamramPicture starts the capture coroutine with the assigned transform. When that transform is
 * set, its RectTransform size gives the capture size and its projected screen position sets the
 * read offset. Otherwise the whole screen is read.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Alsanor.Hex4;

public class PictrueCamera : MonoBehaviour
{
    public Transform tr;

    Action _pthotoComplteAction;

    public void SetAction(Action ac_)
    {
        _pthotoComplteAction = ac_;
    }

    public void CamramPicture()
    {
        StartCoroutine(ShareImageEnumerator(true, tr));
    }

    IEnumerator ShareImageEnumerator(bool saveLocal_, Transform ret_)
    {

        // ReadPixels has to run after rendering completes, so the capture waits for the end of the
        // frame.
        yield return new WaitForEndOfFrame();

        int width = tr == null ? Screen.width : (int)tr.GetComponent<RectTransform>().rect.width;//图片大小  
        int height = tr == null ? Screen.height : (int)tr.GetComponent<RectTransform>().rect.height;

        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        if (null == ret_)
        {
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        }
        else
        {
            Vector3 pos = (Camera.current != null ? Camera.current : Camera.main).WorldToScreenPoint(ret_.position);

            // The read rectangle starts at x 0 and at Screen.height minus the projected y. For
            // example, on a 1080-pixel-high screen with pos.y 800, reading starts at y 280.
            tex.ReadPixels(new Rect(0, Screen.height - pos.y, width, height), 0, 0);
        }
        tex.Apply();

        var screenshot = tex.EncodeToPNG();
        var filename = fileName(Convert.ToInt32(tex.width), Convert.ToInt32(tex.height));
        // CamramPicture passes true here, so its files go under Application.dataPath. False writes
        // under persistentDataPath instead.
        var path = saveLocal_ ? Application.dataPath + "/" + filename : Application.persistentDataPath + "/" + filename;
        File.WriteAllBytes(path, screenshot);

        if (_pthotoComplteAction != null)
        {
            _pthotoComplteAction();
        }
    }

    string fileName(int width, int height)
    {
        return string.Format(
                "screen_{0}x{1}_{2}.png",
                width, height,
                GlobalUtility.TimeNow.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
}
