using UnityEngine;
using calmefen.Base;

/// <summary>
/// Full-screen loading cover. LoadingHandler opens it while the main scene loads and
/// GameMediator_UGUI while resources download; the home screen or the finished download closes
/// it.
/// </summary>
public class LoadingView_UGUI : MonoBehaviour
{
    public void OnUIOpen(BaseEventArg arg)
    {
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }
}
