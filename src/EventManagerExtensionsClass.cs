using System.Collections;
using calmefen;
using calmefen.Base;

/// <summary>
/// EventManager calls on any object, with that object as owner or sender.
/// </summary>
public static class EventManagerExtensionsClass
{
    public static void AddEvent<T>(this object owner, EventCallBack callBack, bool isOnce = false) where T : BaseEventArg
    {
        EventManager.AddEvent<T>(owner, callBack, isOnce);
    }

    public static void InvokeEvent(this object sender, BaseEventArg arg)
    {
        EventManager.InvokeEvent(sender, arg);
    }

    public static void RemoveEvent<T>(this object owner, EventCallBack callBack = null) where T : BaseEventArg
    {
        EventManager.RemoveEvent<T>(owner, callBack);
    }

    public static void RemoveAllEvent(this object owner)
    {
        EventManager.RemoveAllEvent(owner);
    }

    /// <summary>
    /// Runs the coroutines one after another, each starting when the previous one has finished.
    /// </summary>
    public static void InvokeSequeueEvent(this object owner, params IEnumerator[] events)
    {
        SequeueEvent sequeueEvent = new SequeueEvent();
        for (int i = 0; i < events.Length; ++i)
        {
            sequeueEvent.AppendEvent(events[i]);
        }
        sequeueEvent.Run();
    }
}
