using UnityEngine;
using calmefen;
using calmefen.Base;

/// <summary>
/// Transition cover between maps. It covers the screen for jumpTime seconds, then switches the map
/// and closes. Without an argument it is a theme change on the main map, which rebuilds itself on
/// CloseJumpViewArg; with an OpenJumpViewArg it opens that event map, or returns from the event
/// map to the main map.
/// </summary>
public class JumpView_UGUI : MonoBehaviour
{
    public float jumpTime = 1.0f;

    private UIViewArgs.OpenJumpViewArg _jumpArg;

    public void OnUIOpen(BaseEventArg arg)
    {
        StartJump(arg);
    }

    /// <summary>
    /// Opening it again while it covers restarts the cover with the new argument.
    /// </summary>
    public void OnUIResume(BaseEventArg arg)
    {
        StartJump(arg);
    }

    public void OnUIClose(BaseEventArg arg)
    {
        CancelInvoke("JumpEnd");
    }

    void StartJump(BaseEventArg arg)
    {
        _jumpArg = arg as UIViewArgs.OpenJumpViewArg;
        CancelInvoke("JumpEnd");
        Invoke("JumpEnd", jumpTime);
    }

    void JumpEnd()
    {
        UIViewArgs.OpenJumpViewArg jumpArg = _jumpArg;
        _jumpArg = null;
        UIManager.CloseUI<JumpView_UGUI>();

        if (jumpArg == null)
        {
            this.InvokeEvent(new UIViewArgs.CloseJumpViewArg());
        }
        else if (jumpArg.isEventMapJumpToMain)
        {
            // Closing the event map opens the main map again.
            UIManager.CloseUI<EventMapScreenView_UGUI>();
        }
        else
        {
            // The event map hides the main map when it shows.
            UIManager.OpenUI<EventMapScreenView_UGUI>(new UIViewArgs.OpenEventMapArg()
            {
                eventMapId = jumpArg.eventMapId,
                eventMaps = jumpArg.eventMaps
            });
        }
    }
}
