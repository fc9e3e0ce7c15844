using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using UnityEngine;
using Spine.Unity;
using calmefen;

/// <summary>
/// Shared helpers of the UI screens: safe Spine playback, the open and close animations of views,
/// and small platform queries.
/// </summary>
public static class GlobalGameFunction
{
    const float SMALL_VIEW_OPEN_TIME = 0.2f;
    const float SMALL_VIEW_CLOSE_TIME = 0.15f;
    const float SMALL_VIEW_SCALE = 0.6f;
    const float LARGE_VIEW_OPEN_TIME = 0.25f;
    const float LARGE_VIEW_CLOSE_TIME = 0.2f;
    const float LARGE_VIEW_SCALE = 0.9f;
    /// <summary>
    /// Above the other children of the UI canvas.
    /// </summary>
    const int UI_OVERLAY_SORTING_ORDER = 100;
    const string LINE_PACKAGE_NAME = "jp.naver.line.android";
    const string INSTAGRAM_PACKAGE_NAME = "com.instagram.android";

    /// <summary>
    /// The scale a view has at rest, taken the first time it is animated, so an animation cut
    /// short never leaves its scale behind.
    /// </summary>
    static readonly ConditionalWeakTable<GameObject, StrongBox<Vector3>> _restScales = new ConditionalWeakTable<GameObject, StrongBox<Vector3>>();

    #region Spine
    /// <summary>
    /// Plays animationName on track 0 and returns its track entry. A missing component or an
    /// animation the skeleton does not have is logged instead of thrown, and gives null.
    /// </summary>
    public static Spine.TrackEntry PlaySpineAnimationSafe(this SkeletonAnimation spine, string animationName, bool isLoop = false)
    {
        if (spine == null)
        {
            calmefen.Log.Error("PlaySpineAnimationSafe error: missing SkeletonAnimation, animation=" + animationName);
            return null;
        }
        return PlaySpineAnimationSafe(spine.AnimationState, animationName, isLoop, spine.name);
    }

    public static Spine.TrackEntry PlaySpineAnimationSafe(this SkeletonGraphic spine, string animationName, bool isLoop = false)
    {
        if (spine == null)
        {
            calmefen.Log.Error("PlaySpineAnimationSafe error: missing SkeletonGraphic, animation=" + animationName);
            return null;
        }
        return PlaySpineAnimationSafe(spine.AnimationState, animationName, isLoop, spine.name);
    }

    static Spine.TrackEntry PlaySpineAnimationSafe(Spine.AnimationState state, string animationName, bool isLoop, string owner)
    {
        if (state == null || string.IsNullOrEmpty(animationName))
        {
            calmefen.Log.Error("PlaySpineAnimationSafe error: cannot play \"" + animationName + "\" on " + owner);
            return null;
        }
        try
        {
            return state.SetAnimation(0, animationName, isLoop);
        }
        catch (Exception e)
        {
            calmefen.Log.Error("PlaySpineAnimationSafe error: " + owner + " cannot play \"" + animationName + "\": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Calls callback once, the next time an animation of spine completes. Call it after starting
    /// the animation to wait for.
    /// </summary>
    public static void OnSpineAnimationEndCallBack(this SkeletonGraphic spine, Action callback)
    {
        Spine.AnimationState state = spine.AnimationState;
        if (state == null)
        {
            calmefen.Log.Error("OnSpineAnimationEndCallBack error: " + spine.name + " has no animation state");
            return;
        }
        void OnComplete(Spine.TrackEntry trackEntry)
        {
            state.Complete -= OnComplete;
            if (callback != null)
            {
                callback();
            }
        }
        state.Complete += OnComplete;
    }

    /// <summary>
    /// Shows spine and plays animationName on it, and makes follower follow its bone boneName, so
    /// follower's content turns with it; callers wait for the animation on spine itself. Returns
    /// the follower, whose settings can still be changed.
    /// </summary>
    public static SpineBoneFollower PlayCloneSpineAnimationSafe(this SkeletonGraphic spine, string animationName, string boneName, bool isLoop, GameObject follower)
    {
        spine.gameObject.SetActive(true);
        spine.PlaySpineAnimationSafe(animationName, isLoop);

        SpineBoneFollower boneFollower = follower.GetComponent<SpineBoneFollower>();
        if (boneFollower == null)
        {
            boneFollower = follower.AddComponent<SpineBoneFollower>();
        }
        boneFollower.SetBone(spine, boneName);
        return boneFollower;
    }
    #endregion

    #region View animations
    public static void PlaySmallViewOpenAnimation(GameObject view)
    {
        PlayOpenAnimation(view, SMALL_VIEW_SCALE, SMALL_VIEW_OPEN_TIME);
    }

    public static void PlayLargeViewOpenAnimation(GameObject view)
    {
        PlayOpenAnimation(view, LARGE_VIEW_SCALE, LARGE_VIEW_OPEN_TIME);
    }

    /// <summary>
    /// Shrinks the view, then calls its SmallViewClose, which does the real closing; an object
    /// without one (a panel inside a view) is hidden instead.
    /// </summary>
    public static void PlaySmallViewCloseAnimation(GameObject view)
    {
        PlayCloseAnimation(view, SMALL_VIEW_SCALE, SMALL_VIEW_CLOSE_TIME, "SmallViewClose");
    }

    /// <summary>
    /// Like PlaySmallViewCloseAnimation, ending in the view's LargeViewClose.
    /// </summary>
    public static void PlayLargeViewCloseAnimation(GameObject view)
    {
        PlayCloseAnimation(view, LARGE_VIEW_SCALE, LARGE_VIEW_CLOSE_TIME, "LargeViewClose");
    }

    static void PlayOpenAnimation(GameObject view, float startScale, float duration)
    {
        Vector3 restScale = GetRestScale(view);
        ActionS.StopActions(view);
        view.transform.localScale = restScale * startScale;
        ScaleTo.Create(restScale, duration).RunAction(view);
    }

    static void PlayCloseAnimation(GameObject view, float endScale, float duration, string closeMethodName)
    {
        Vector3 restScale = GetRestScale(view);
        ActionS.StopActions(view);
        ScaleTo close = ScaleTo.Create(restScale * endScale, duration);
        close.onCompleteFunc = (ActionS action) =>
        {
            if (HasMessageReceiver(view, closeMethodName))
            {
                view.SendMessage(closeMethodName, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                view.SetActive(false);
            }
            if (view != null)
            {
                view.transform.localScale = restScale;
            }
        };
        close.RunAction(view);
    }

    static Vector3 GetRestScale(GameObject view)
    {
        StrongBox<Vector3> restScale;
        if (!_restScales.TryGetValue(view, out restScale))
        {
            restScale = new StrongBox<Vector3>(view.transform.localScale);
            _restScales.Add(view, restScale);
        }
        return restScale.Value;
    }

    static bool HasMessageReceiver(GameObject target, string methodName)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                if (type.GetMethod(methodName, flags | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Lifts target above the rest of its canvas, for an animation that must not be covered, and
    /// puts it back.
    /// </summary>
    public static void SetUIOverlaySorting(GameObject target, bool isOverlay)
    {
        UnityEngine.Canvas canvas = target.GetComponent<UnityEngine.Canvas>();
        if (isOverlay)
        {
            if (canvas == null)
            {
                canvas = target.AddComponent<UnityEngine.Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = UI_OVERLAY_SORTING_ORDER;
        }
        else if (canvas != null)
        {
            canvas.overrideSorting = false;
        }
    }
    #endregion

    #region Platform
    /// <summary>
    /// Compares dotted version numbers part by part with the app's version: "1.2.9" is less than
    /// "1.10". An empty version is never greater.
    /// </summary>
    public static bool IsApplicationVersionLessThan(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            return false;
        }
        string[] current = Alsanor.Hex4.BuildEnvironmentConfig.current.appVersion.Split('.');
        string[] other = version.Split('.');
        for (int i = 0; i < Math.Max(current.Length, other.Length); ++i)
        {
            int currentPart = i < current.Length ? current[i].ToInt() : 0;
            int otherPart = i < other.Length ? other[i].ToInt() : 0;
            if (currentPart != otherPart)
            {
                return currentPart < otherPart;
            }
        }
        return false;
    }

    /// <summary>
    /// The support SDK takes its settings from its own native configuration; there is nothing the
    /// game has to hand it here.
    /// </summary>
    public static void InitZendeskService()
    {
    }

    public static bool IsLineInstall_Android()
    {
        return IsAndroidPackageInstalled(LINE_PACKAGE_NAME);
    }

    public static bool IsInstagramInstall_Android()
    {
        return IsAndroidPackageInstalled(INSTAGRAM_PACKAGE_NAME);
    }

    static bool IsAndroidPackageInstalled(string packageName)
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
        {
            AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
            return launchIntent != null;
        }
#else
        return false;
#endif
    }

#if UNITY_IOS && !UNITY_EDITOR
    [DllImport("__Internal")]
    public static extern void _UtilityPlugin_copyClipbord(string text);
#else
    public static void _UtilityPlugin_copyClipbord(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }
#endif
    #endregion
}
