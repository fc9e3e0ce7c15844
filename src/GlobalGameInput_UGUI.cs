using System.Collections.Generic;
using UnityEngine;
using calmefen;
using calmefen.Base;

/// <summary>
/// Global back-key handler: the key goes to the topmost shown view that has a WillUIPopup
/// handler. Tutorials turn it off through enabled.
/// </summary>
public class GlobalGameInput_UGUI : MonoBehaviour
{
    const string BACK_KEY_METHOD = "WillUIPopup";

    public void OnUIOpen(BaseEventArg arg)
    {
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnEscape();
        }
    }

    /// <summary>
    /// Views without a handler, such as the HUD over the skill bar, pass the key to the view
    /// below them.
    /// </summary>
    public void OnEscape()
    {
        if (!enabled)
        {
            return;
        }
        List<Component> views = UIManager.GetOpenUIs();
        for (int i = views.Count - 1; i >= 0; --i)
        {
            Component view = views[i];
            if (view.GetType().GetMethod(BACK_KEY_METHOD) != null)
            {
                view.SendMessage(BACK_KEY_METHOD, null, SendMessageOptions.DontRequireReceiver);
                return;
            }
        }
    }
}
