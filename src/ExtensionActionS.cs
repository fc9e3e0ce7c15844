/*
 * GameObject shortcuts to the calmefen actions. The move and shake helpers build an action, start
 * it on the target with RunAction and return it, so the caller can keep it.
 */
using UnityEngine;
using calmefen;

public static class ExtensionActionS
{
    public static calmefen.MoveTo MoveTo(this GameObject target, Vector3 position, float duration, bool isWorld = true)
    {
        calmefen.MoveTo action = calmefen.MoveTo.Create(position, duration, isWorld);
        action.RunAction(target);
        return action;
    }

    public static void StopActions(this GameObject target, bool isCallCompleteFunc)
    {
        ActionS.StopActions(target, isCallCompleteFunc);
    }

    /// <summary>
    /// Shakes the target times times: each shake moves it by offset and back within duration.
    /// </summary>
    public static ActionS ShakeRepeat(this GameObject target, Vector2 offset, int times, float duration)
    {
        // The position is read once, so every shake returns to where the object was when this was
        // called.
        Vector3 position = target.transform.position;
        Vector3 shaked = position + new Vector3(offset.x, offset.y, 0f);
        // Both halves use world space, like the position read above. Each half takes half the
        // duration: 0.2 gives 0.1 out and 0.1 back.
        Sequeue shake = Sequeue.Create(calmefen.MoveTo.Create(shaked, duration * 0.5f, true), calmefen.MoveTo.Create(position, duration * 0.5f, true));
        Repeat action = Repeat.Create(shake, times);
        action.RunAction(target);
        return action;
    }
}
