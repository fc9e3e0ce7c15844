using UnityEngine;
using calmefen.Base;

/// <summary>
/// Invite-friend screen. The feature is closed, so FunctionLocker closes it again with the lock
/// message.
/// </summary>
public class InvitePartView_UGUI : MonoBehaviour
{
    public void OnUIOpen(BaseEventArg arg)
    {
    }

    public void OnUIClose(BaseEventArg arg)
    {
    }
}
