/*
 * Global overlay view at UI layer 2 that creates a TapWhitespaceAnimation child in Start and plays
 * item fly animations on request. Each PlayItemFlyAnimation event moves the source object to the
 * destination's current position over 1.5s along an accelerated curve. It then runs the event's
 * end callback and end sound when they are set.
 */
using UnityEngine;
using calmefen.Base;
using Spine.Unity;
using Alsanor;
using Alsanor.Hex4;
using calmefen;

[UILayer(2)]
public class GlobalAnimationView_UGUI : MonoBehaviour
{
    /// <summary>
    /// Null until Start runs, so callers such as the task view check it before use.
    /// </summary>
    private TapWhitespaceAnimation _tapWhitespaceAnimation = null;
    public TapWhitespaceAnimation tapWhitespaceAnimation
    {
        get { return _tapWhitespaceAnimation; }
    }

    void Start()
    {
        _tapWhitespaceAnimation = CreateAnimationDelegate<TapWhitespaceAnimation>();

        EventManagerExtensionsClass.AddEvent<UIEventArgs.PlayItemFlyAnimation>(gameObject, this.OnPlayItemFlyAnimationCallBack);
    }

    void OnDestroy()
    {
        EventManagerExtensionsClass.RemoveAllEvent(gameObject);
    }

    T CreateAnimationDelegate<T>() where T : Component
    {
        GameObject animationObject = new GameObject();
        T animationDelegate = animationObject.AddComponent<T>();
        // The child object is named after the component type.
        animationObject.name = typeof(T).ToTypeString();

        UnityHelper.ChangeParentLocalPosition(animationObject, gameObject);
        return animationDelegate;
    }

    public void OnPlayItemFlyAnimationCallBack(object sender, BaseEventArg arg)
    {
        UIEventArgs.PlayItemFlyAnimation argTmp = arg as UIEventArgs.PlayItemFlyAnimation;

        Vector3 desctinationPosition = argTmp.destinationTarget.transform.position;

        var moveTo = calmefen.MoveTo.Create(desctinationPosition, 1.5f, true);
        // The control points shape the 1.5s move into a parabolic speed-up from slow to fast.
        var accelerate = Accelerate.Create(moveTo, new Accelerate.ControlPoint(0f, 0.2f), new Accelerate.ControlPoint(0.2f, 3f), new Accelerate.ControlPoint(1f, 6f), Accelerate.AccelerateMode.ParabolaMode);
        accelerate.onCompleteFunc += (calmefen.ActionS action) =>
        {
            if (argTmp.onFlyEndCallBack != null)
            {
                argTmp.onFlyEndCallBack.Invoke();
            }

            // AudioId.Default means no sound at the end.
            if (argTmp.audioIDWhenFlyEnd != AudioId.Default)
            {
                ModelInstance.Instance.audioService.Play(argTmp.audioIDWhenFlyEnd, 0.26f, true);
            }
        };
        accelerate.RunAction(argTmp.sourceTarget);
    }
}
