/*
 * Shows the companion avatar inside a container that slides vertically between fixed heights.
 * RefreshAvatar rebuilds the avatar either as a Spine skeleton loaded from a _max prefab or as a
 * layered frame animation built from item ids. SetCompanionAnimation later changes what that
 * avatar plays. Vertical moves all go through SetCharactersVerticalPosition, which keeps one
 * easing coroutine at a time, and the end of a frame animation raises PlayDefaultAnimation for the
 * mediator. Start fills the charge-position table that SetCompanionChargePosition reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class CharacterView : WireableView, ICharacterView
  {
    public GameObject _positionContainer;
    /// <summary>
    /// Target local y for each position; bottom and middle share 200, and off (-620) is also the
    /// reset height used by Start and OnDisable.
    /// </summary>
    private readonly Dictionary<CharacterPosition, int> positionMapping =
      new Dictionary<CharacterPosition, int>
      {
        {CharacterPosition.off,    -620},
        {CharacterPosition.bottom, 200},
        {CharacterPosition.middle, 200},
        {CharacterPosition.top,    1600}
      };

    /// <summary>
    /// Slide speed: MAX_DISTANCE units take MAX_DURATION seconds, that is 600 units per second.
    /// </summary>
    private const float MAX_DISTANCE = 1200f;
    private const float MAX_DURATION = 2f;

    private CharacterState currentState;

    /// <summary>
    /// Built in Start; every listed state maps to the bottom height, and states not listed are
    /// ignored by SetCompanionChargePosition.
    /// </summary>
    private Dictionary<CharacterState, float> companionChargePositionMapping;

    public bool isFullSet { get; set; }
    public int avatarID {get;set;}

    /// <summary>
    /// Set only on the frame-animation path; its end event is subscribed in AddAvatarTo and removed
    /// by RemoveFrameDelegate.
    /// </summary>
    private FrameAnimation frameAnimation;

    public event Action PlayDefaultAnimation;
    public Vector3 maxAniScale;
    public Vector3 maxAniOffset;

    /// <summary>
    /// Skeleton of the full-set avatar, reused by SetCompanionAnimation; left unchanged when the
    /// _max prefab fails to load.
    /// </summary>
    private Spine.Unity.SkeletonAnimation currentSpineAnim;

    /// <summary>
    /// Handle of the running slide, so a new slide can stop it.
    /// </summary>
    private Coroutine containerRoutine;

    private void Start()
    {
      this.companionChargePositionMapping =
        new Dictionary<CharacterState, float>
        {
          {CharacterState.idle,    this.positionMapping[CharacterPosition.bottom]},
          {CharacterState.idle_50, this.positionMapping[CharacterPosition.bottom]},
          {CharacterState.idle_75, this.positionMapping[CharacterPosition.bottom]},
          {CharacterState.loaded,  this.positionMapping[CharacterPosition.bottom]}
        };

      // The container starts off screen at x -300.
      _positionContainer.transform.localPosition = new Vector3(
        -300,this.positionMapping[CharacterPosition.off], 0);
    }

    private void OnDisable()
    {
      // Returns the container to the off height so the next enable starts there, then drops the
      // animation-end subscription.
      if (_positionContainer != null && _positionContainer.transform != null)
      {
        _positionContainer.transform.localPosition = new Vector3(-300,
          this.positionMapping[CharacterPosition.off], 0);
      }

      RemoveFrameDelegate();
    }

    private void RemoveFrameDelegate ()
    {
      if (frameAnimation != null && frameAnimation.spriteAnimation != null) {
        frameAnimation.spriteAnimation.onAnimationEnd -= OnAniamtionEnd;
      }
    }

    public void RefreshAvatar (ICharacterInfo avatar, List<int> items, int miniID, IAvatarAnimation animation)
    {
      // Unsubscribing before the old avatar is destroyed keeps OnAniamtionEnd from staying hooked
      // to a discarded frame animation.
      RemoveFrameDelegate ();
      NGUITools.DestroyChildren(_positionContainer.transform);

      // isFullSet and avatarID must be set before this call; the full-set path ignores items and
      // miniID.
      if (isFullSet) {
        AddAvatarMaxTo (avatarID, _positionContainer.transform, animation.name);
      } else {
        AddAvatarTo (avatar.id, items, miniID, animation, _positionContainer.transform);
      }
    }

    private void AddAvatarMaxTo (int avatarID, Transform parent, string aniName)
    {
      string path = "Prefabs/Avatar/" + avatarID.ToString()+"_max";
      GameObject go = calmefen.ResourcesEx.LoadResourcesOrLocal(path) as GameObject;
      // A missing prefab leaves the container empty and returns without error.
      if (go == null) {
        return;
      }
      var avatar = GameObject.Instantiate (go);
      avatar.transform.SetParent (parent);
      avatar.transform.localPosition = maxAniOffset;
      avatar.transform.localScale = maxAniScale;
      avatar.gameObject.SetActive (true);
      avatar.name = avatarID.ToString ();
      var animationComponent = avatar.GetComponent<Spine.Unity.SkeletonAnimation> ();
      // Always starts the looping normal animation, whatever aniName holds.
      GlobalGameFunction.PlaySpineAnimationSafe (animationComponent, "normal", true);
      currentSpineAnim = animationComponent;
    }

    private GameObject GetAvatarByID (int id)
    {
      GameObject prefab = calmefen.ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/" + id.ToString ()) as GameObject;
      GameObject go = GameObject.Instantiate (prefab) as GameObject;
      return go;
    }

    private void AddAvatarTo (int avatarID, List<int> items,int miniID,  IAvatarAnimation animation, Transform parent)
    {
      List<int> newItems = items;
      GameObject avatar = GetAvatarByID (avatarID);
      frameAnimation =avatar.GetComponent<FrameAnimation>();
      var aniClip = animation;
      // Layers are chosen from the animation for the owned item ids and miniID, then played
      // looping.
      Dictionary<int,IAnimationLayer> layerInfoList = aniClip.GetFrameAnimation (newItems, miniID);

      frameAnimation.SetAnimationLayer (layerInfoList, 10, true);

      avatar.transform.SetParent (parent);
      avatar.transform.localPosition = Vector3.zero;
      avatar.transform.localScale = Vector3.one;
      avatar.gameObject.SetActive (true);
      avatar.name = avatarID.ToString ();
      // Each call adds one subscription; RefreshAvatar removes the previous one first.
      frameAnimation.spriteAnimation.onAnimationEnd += OnAniamtionEnd;
    }

    public void SetCharacterPosition(CharacterPosition position, float delay, Action callback)
    {
      // Only an immediate request on an active object moves the container; a nonzero delay does
      // nothing, and its callback is not run.
      if (delay == 0 && this.gameObject.activeInHierarchy)
      {
        if (this._positionContainer != null)
        {
          // Distance compares absolute heights: off (-620) to top (1600) is |620 - 1600| = 980,
          // giving 980 / 1200 * 2 ≈ 1.63 s; off to bottom is 420, about 0.7 s.
          float positionOffset =
            Mathf.Abs (Mathf.Abs (this._positionContainer.transform.localPosition.y) -
            Mathf.Abs (this.positionMapping [position]));

          float duration = Mathf.Abs (positionOffset / MAX_DISTANCE * MAX_DURATION);

          if (callback != null)
          {
            // The callback runs on its own timer of the same length, not at the slide's end, so
            // stopping the slide does not cancel it.
            base.StartCoroutine (this.DelayCallback (callback, duration));
          }

          this.SetCharactersVerticalPosition (duration, this.positionMapping [position] , delay);
        }
        else
        {
          Log.Warning ("CharacterView:: _positionContainer NullReference", string.Empty);
        }
      }
    }

    public void SetCharacterExpression(CharacterState state, bool once = false)
    {
    }

    public void SetCompanionChargePosition (CharacterState state)
    {
      float targetPositionY;
      if (companionChargePositionMapping.TryGetValue (state, out targetPositionY))
      {
        // Charge moves always take 1 s with no delay.
        this.SetCharactersVerticalPosition(1.0f,targetPositionY);
      }
    }

    /// <summary>
    /// Reapplies the charge position for currentState; the Spine state and index arguments are not
    /// read.
    /// </summary>
    private void ResetToPrevious(Spine.AnimationState state, int index)
    {
      this.SetCompanionChargePosition (this.currentState);
    }

    private void SetCharactersVerticalPosition(float time, float targetPosition, float delay = 0.0f)
    {
        // The earlier slide is stopped by its handle, so only one slide moves the container.
        if (containerRoutine != null)
            base.StopCoroutine(containerRoutine);
        containerRoutine = base.StartCoroutine(
            AnimateContainer(time, _positionContainer.transform.localPosition.y, targetPosition, global::Alsanor.Utils.Equations.QuadEaseInOut, delay)
        );
    }

    private IEnumerator AnimateContainer(float duration, float startValue, float endValue, global::Alsanor.Utils.EquationDelegate equation, float delay = 0.0f)
    {
        // Equal start and end finish the coroutine at once, before any delay.
        if (startValue == endValue)
            yield break;
        float diff = endValue - startValue;
        float t = 0;
        // The position is captured before the delay, so x and z keep the values they had at that
        // moment.
        Vector3 pos = _positionContainer.transform.localPosition;
        yield return new WaitForSeconds(delay);
        while (t < duration)
        {
            // The equation yields an offset from 0 toward diff over duration, which is added to
            // the fixed start value on every step.
            pos.y = startValue + equation(t, duration, 0, diff);
            _positionContainer.transform.localPosition = pos;
            t += Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        // Setting endValue after the loop lands exactly on the target, whatever the last step
        // reached.
        pos.y = endValue;
        _positionContainer.transform.localPosition = pos;
    }


    private IEnumerator DelayCallback (Action callback, float delay)
    {
      yield return new WaitForSeconds(delay);

      callback();
    }

    public void SetCompanionAnimation (List<int> gotItemIDs, int miniID, IAvatarAnimation animation, bool isLoop)
    {
      // Full-set avatars are driven through the Spine skeleton, rebuilt from the _max prefab if
      // none is loaded; gotItemIDs and miniID are not used on this path.
      if (isFullSet) {
        if (currentSpineAnim == null) {
          NGUITools.DestroyChildren(_positionContainer.transform);
          AddAvatarMaxTo (avatarID, _positionContainer.transform, animation.name);
        }
        // Both branches play animation.name with the given loop flag.
        if (animation.name=="normal") {
          GlobalGameFunction.PlaySpineAnimationSafe (currentSpineAnim, "normal", isLoop);
        } else {
          GlobalGameFunction.PlaySpineAnimationSafe (currentSpineAnim,animation.name,isLoop);
        }
        return;
      }

      // Without a frame avatar the call does nothing.
      if (frameAnimation == null) {
        return;
      }

      Dictionary<int,IAnimationLayer> layerInfoList = animation.GetFrameAnimation (gotItemIDs, miniID);
      frameAnimation.SetAnimationLayer (layerInfoList, 10, isLoop);
    }

    private void OnAniamtionEnd ()
    {
      // Raises PlayDefaultAnimation, which the mediator subscribes to in WireUp.
      PlayDefaultAnimation ();
    }

    private void OnDestroy ()
    {
        ResourcesReloadManager.RemoveAllGafMovies (this.gameObject);
    }
  }
}
