using UnityEngine;
using calmefen.Base;

/// <summary>
/// Cover shown while a level loads; MapLevelStartMediator_UGUI hides it once the level is loaded.
/// </summary>
public class LoadingLevelView_UGUI : MonoBehaviour
{
    public void OnUIOpen(BaseEventArg arg)
    {
    }

    public void OnUIHide(BaseEventArg arg)
    {
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }
}
