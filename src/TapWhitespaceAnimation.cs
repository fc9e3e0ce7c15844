/*
 * Spawns pooled tap-effect spines at the pointer while the left mouse button is held, with at
 * least 0.02s between spawns, and recycles each one when an animation completes.
 * spinesTapWhitespace is a queue of live spines: each completion removes the oldest, and emptying
 * it resets the spawn timer and recycles the pool. Assigning a non-null one-shot callback clears
 * the current effects and plays one tap, and no more taps spawn while the callback is set. After
 * the last spine finishes, the callback runs a frame later and is cleared 0.5s after that unless
 * it has been replaced.
 */
using UnityEngine;
using Canvas = UnityEngine.Canvas;
using System.Collections.Generic;
using Spine.Unity;
using Alsanor;
using Alsanor.Hex4;
using calmefen;

public class TapWhitespaceAnimation : MonoBehaviour
{
    private readonly float SPINE_TAP_WHITESPACE_SPAWN_INTERVAL_TIME = 0.02f;
    private readonly string SPINE_TAP_WHITESPACE = "Kikirara/Animations/Spine/tap_whitespace";

    List<SkeletonGraphic> spinesTapWhitespace = new List<SkeletonGraphic>();
    Camera _uiCamera = null;
    /// <summary>
    /// Starts at the interval so the first press spawns at once; releasing the button resets it to
    /// 0, so the next press waits 0.02s.
    /// </summary>
    float _currentSpineTapWhitespaceSpawnTime = 0f;
    
    System.Action _onPlayAnimationEndCallBack_OnceShot = null;
    public System.Action onPlayAnimationEndCallBack_OnceShot
    {
        get { return _onPlayAnimationEndCallBack_OnceShot; }
        set
        {
            _onPlayAnimationEndCallBack_OnceShot = value;
            if (value == null) return;

            // Clears existing effects and plays a single tap for the callback. The flag then makes
            // Update skip its next ready spawn tick once.
            ResetSpineTapWhitespace();
            PlayTapWhitespaceAnimation();
            _isPreventCurrentSpineSpawn = true;
        }
    }

    GameObject _currentTapAnimationEndCallBackBindTarget = null;
    bool _isPreventCurrentSpineSpawn = false;

    void Start()
    {
        _currentSpineTapWhitespaceSpawnTime = SPINE_TAP_WHITESPACE_SPAWN_INTERVAL_TIME;
        if (null == _uiCamera)
        {
            // Uses the camera of the root Canvas to convert mouse positions to world space.
            _uiCamera = gameObject.GetRootWithComponent<Canvas>().worldCamera;
        }
    }

    void OnDestroy()
    {
        ResetSpineTapWhitespace(true);
    }

    void Update()
    {
        if(Input.GetMouseButton(0))
        {
            // The timer only grows while it is below the interval and resets to 0 on a spawn, so
            // spawns come at most once per 0.02s of held input.
            if (_currentSpineTapWhitespaceSpawnTime >= SPINE_TAP_WHITESPACE_SPAWN_INTERVAL_TIME)
            {
                if(_isPreventCurrentSpineSpawn)
                {
                    _isPreventCurrentSpineSpawn = false;
                }
                else if (null == onPlayAnimationEndCallBack_OnceShot)
                {
                    _currentSpineTapWhitespaceSpawnTime = 0f;
                    PlayTapWhitespaceAnimation();
                }
            }
            else
            {
                _currentSpineTapWhitespaceSpawnTime += Time.deltaTime;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _currentSpineTapWhitespaceSpawnTime = 0f;
        }
    }

    void PlayTapWhitespaceAnimation()
    {
        Vector3 mousePosition = Input.mousePosition;
        // Only x and y come from the pointer; z keeps the spawned object's own depth.
        Vector3 spawnPos = _uiCamera.ScreenToWorldPoint(mousePosition);
        SkeletonGraphic tapWhitespaceSkeletonAnimation = PrefabExtensions.InstantiateWithPool(SPINE_TAP_WHITESPACE).GetComponent<SkeletonGraphic>();
        
        tapWhitespaceSkeletonAnimation.PlaySpineAnimationSafe("tap");
        tapWhitespaceSkeletonAnimation.gameObject.ChangeParentLocalPosition(gameObject);
        tapWhitespaceSkeletonAnimation.transform.position = new Vector3(spawnPos.x, spawnPos.y, tapWhitespaceSkeletonAnimation.transform.position.z);
        tapWhitespaceSkeletonAnimation.transform.localScale = Vector3.one;

        spinesTapWhitespace.Add(tapWhitespaceSkeletonAnimation);
        // The handler is removed again in PopupAnimation or ResetSpineTapWhitespace before the
        // object returns to the pool.
        tapWhitespaceSkeletonAnimation.AnimationState.Complete += OnTabWhitespaceAnimationEndCallBack;
    }

    void OnTabWhitespaceAnimationEndCallBack(Spine.TrackEntry track)
    {
        if (spinesTapWhitespace.Count == 0)
        {
            Log.Error("GlobalAnimationView_UGUI OnTabWhitespaceAnimationEndCallBack error: missing spine animation");
            return;
        }

        // Removes the oldest spine whichever one completed, so the list works as a first-in,
        // first-out queue.
        PopupAnimation();

        // The callback fires only once the last live spine has finished.
        if(_onPlayAnimationEndCallBack_OnceShot != null && spinesTapWhitespace.Count <= 0)
        {
            System.Action callback = _onPlayAnimationEndCallBack_OnceShot;
            // The callback runs one frame later and is cleared 0.5s after that. ReferenceEquals
            // keeps a callback assigned in the meantime from being wiped.
            InvokeS.Run(() => {
                callback();
                InvokeS.Run(() => {
                    if (ReferenceEquals(_onPlayAnimationEndCallBack_OnceShot, callback))
                    {
                        _onPlayAnimationEndCallBack_OnceShot = null;
                    }
                }, 0.5f);
            }, Time.deltaTime);
        }
    }

    void PopupAnimation()
    {
        SkeletonGraphic spine = spinesTapWhitespace[0];
        spine.AnimationState.Complete -= OnTabWhitespaceAnimationEndCallBack;
        spinesTapWhitespace.RemoveAt(0);
        spine.gameObject.RecyclingWithPool();

        if (spinesTapWhitespace.Count <= 0)
        {
            // With no spines left, the timer goes back to the interval so the next press spawns
            // immediately.
            _currentSpineTapWhitespaceSpawnTime = SPINE_TAP_WHITESPACE_SPAWN_INTERVAL_TIME;
            ResetSpineTapWhitespace();
        }
    }

    /// <summary>
    /// isDestory, used from OnDestroy, destroys every pooled instance. Otherwise each handler is
    /// removed first and the instances are recycled for reuse.
    /// </summary>
    public void ResetSpineTapWhitespace(bool isDestory = false)
    {
        // Stops any pending actions on this object, including the delayed callback steps started
        // in OnTabWhitespaceAnimationEndCallBack.
        ActionS.StopActions(gameObject);

        if (isDestory)
        {
            PrefabExtensions.DestroyAllGameObjectsWithPool(SPINE_TAP_WHITESPACE);
        }
        else
        {
            for (int i = 0; i < spinesTapWhitespace.Count; ++i)
            {
                spinesTapWhitespace[i].AnimationState.Complete -= OnTabWhitespaceAnimationEndCallBack;
            }
            PrefabExtensions.RecyclingAllGameObjectsWithPool(SPINE_TAP_WHITESPACE);
        }
        spinesTapWhitespace.Clear();
    }
}
