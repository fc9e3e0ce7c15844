// Stand-in for NGUI (global namespace): NGUITools helpers, TweenAlpha, UIPopupList and EventDelegate.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class NGUITools
{
    /// <summary>
    /// Scene loads run between frames here, so none is under way while a script asks.
    /// </summary>
    public static bool IsLoading
    {
        get { return false; }
    }

    /// <summary>
    /// The main camera if it renders that layer, otherwise the first camera that does.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        Camera main = Camera.main;
        if (main != null && (main.cullingMask & mask) != 0)
        {
            return main;
        }
        foreach (Camera cam in Camera.allCameras)
        {
            if ((cam.cullingMask & mask) != 0)
            {
                return cam;
            }
        }
        return null;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    /// <summary>
    /// Detaches the children at once and destroys them at the end of the frame.
    /// </summary>
    public static void DestroyChildren(Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            Transform child = t.GetChild(i);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Widgets here keep no cached panel, so there is nothing to refresh.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go)
    {
    }
}

/// <summary>
/// Fades the alpha of the object's NGUI widget, canvas group or uGUI graphic (the first found)
/// from its current value to the target over the duration.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f;
    public float to = 1f;
    public float duration = 1f;

    float mFactor;

    public float value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null)
            {
                return widget.alpha;
            }
            CanvasGroup group = GetComponent<CanvasGroup>();
            if (group != null)
            {
                return group.alpha;
            }
            Graphic graphic = GetComponent<Graphic>();
            return graphic != null ? graphic.color.a : 1f;
        }
        set
        {
            UIWidget widget = GetComponent<UIWidget>();
            CanvasGroup group = GetComponent<CanvasGroup>();
            Graphic graphic = GetComponent<Graphic>();
            if (widget != null)
            {
                widget.alpha = value;
            }
            else if (group != null)
            {
                group.alpha = value;
            }
            else if (graphic != null)
            {
                Color c = graphic.color;
                c.a = value;
                graphic.color = c;
            }
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = go.GetComponent<TweenAlpha>();
        if (comp == null)
        {
            comp = go.AddComponent<TweenAlpha>();
        }
        comp.from = comp.value;
        comp.to = alpha;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        if (duration <= 0f)
        {
            comp.value = alpha;
            comp.enabled = false;
        }
        return comp;
    }

    void Update()
    {
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
        value = Mathf.Lerp(from, to, mFactor);
        if (mFactor >= 1f)
        {
            enabled = false;
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public bool Execute()
    {
        if (mCallback == null)
        {
            return false;
        }
        mCallback();
        return true;
    }

    /// <summary>
    /// Appends the callback unless the list already holds it; returns its delegate.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        EventDelegate existing = list.Find(d => d.mCallback == callback);
        if (existing != null)
        {
            return existing;
        }
        var ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list != null)
        {
            foreach (EventDelegate d in list.ToArray())
            {
                d.Execute();
            }
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    /// <summary>
    /// The list whose onChange is running.
    /// </summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    /// <summary>
    /// Selecting a different item runs onChange with current set to this list.
    /// </summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value)
            {
                return;
            }
            mSelectedItem = value;
            if (value == null)
            {
                return;
            }
            UIPopupList old = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = old;
        }
    }

    public void Clear()
    {
        items.Clear();
    }
}
