/*
 * Animates a climber piece from item events. UpdateColor picks a colour skin by index and
 * activates the matching climber object. Later events play legacy Animation clips on that active
 * climber: a looping idle, a one-shot climb chosen by direction with idle resumed 1.4 s later, or
 * a delete clip after the event delay for dissolve-like events. Every animation call does nothing
 * while no climber is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class ClimberView : ComponentEventReceiverBase
  {
    public GameObject[] climbers;
    public GameObject[] dissolveSmoke;
    private GameObject currentClimber;
    readonly Vector3 SKELETON_NULL_POSITION = new Vector3(0f, -0.14f, 0f);

    const string DISSOLVE_ANIMATION = "Dissolve";
    const string IDLE_ANIMATION = "Idle";
    const string APPEAR_ANIMATION = "Spawn";

    public float spawnAnimationLength = 0.5f;

    /// <summary>
    /// A name's position here is both the colour index accepted by UpdateColor and the index of the
    /// climber object SetSkin activates.
    /// </summary>
    private string[] _skinNames = new string[]
    {
      "Climber_LightBlue", 
      "Climber_Pink", 
      "Climber_Yellow", 
      "Climber_Red", 
      "Climber_Blue", 
      "Climber_Green"
    };

    /// <summary>
    /// Only these three directions can climb; any other direction makes the Climb case throw
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, string> _animationForDirection = new Dictionary<int, string>
    {
      { BoardNeighbors.NORTH, "up" },
      { BoardNeighbors.NORTH_WEST, "left" },
      { BoardNeighbors.NORTH_EAST, "right" }
    };

    void Awake ()
    {
      
    }

    void SetSkin(string color)
    {
      // Cleared first, so it stays null when climbers has no entry at the chosen index.
      currentClimber = null;
      int index = 0;
      string skin = null;
      for(; index < _skinNames.Length; index++)
      {
        skin = _skinNames[index];
        if (skin.Equals(color))
        {
          break;
        }
      }

      // An unknown name falls back to the first skin, index 0.
      if (index >= _skinNames.Length)
      {
        index = 0;
      }

      for(int i = 0; i < climbers.Length; ++i)
      {
        if (index == i)
        {
          climbers[i].SetActive(true);
          currentClimber = climbers[index];
        }
        else
        {
          climbers[i].SetActive(false);
        }
      }
    }

    private Sprite GetSprite (string color, string name)
    {
      Sprite sp = calmefen.ResourcesEx.LoadResourcesOrLocal (color + "_" + name, typeof(Sprite)) as Sprite;
      return sp;
    }

    public override float OnEvent(ItemEvents.Event itemEvent)
    {
      float duration = 0f;
      switch (itemEvent.id)
      {
        case ItemEventId.Idle:
          break;
        case ItemEventId.Initial:
          // Initial resets this object and every child Animation transform, inactive ones
          // included, and hides the smoke; the idle loop plays only if a skin was set earlier.
          this.transform.localPosition = Vector3.zero;
          this.transform.localScale = Vector3.one;
          for (int i = 0; i < dissolveSmoke.Length; ++i) {
            dissolveSmoke [i].SetActive(false);
          }

          Animation[] animations = this.GetComponentsInChildren<Animation> (true);
          for (int i = 0; animations != null && i < animations.Length; ++i) {
            animations[i].transform.localPosition = Vector3.zero;
            animations[i].transform.localScale = Vector3.one;
            animations[i].transform.localRotation = Quaternion.identity;
          }
          this.PlayAnimation(IDLE_ANIMATION, true);
          duration = 0f;
          break;
        case ItemEventId.UpdateColor:
          int idx = (int)itemEvent.options["color"];
          // Out-of-range colour indices are ignored and leave the previous skin active.
          if (idx >= 0 && idx < _skinNames.Length)
          {
            SetSkin(_skinNames[idx]);
            SetTmpSprite(_skinNames[idx]);
          }
          break;
        case ItemEventId.Climb:
          int direction = (int)itemEvent.options["direction"];
          string animation = _animationForDirection[direction];
          PlayAnimation(animation, false);

          // Unity starts no coroutine on an inactive object, so an inactive climber gets the
          // one-shot climb with no idle afterwards.
          if (gameObject.activeInHierarchy)
          {
            StartCoroutine(DelayPlayIdle(1.4f));
          }

          // Reports only the event delay, not the climb clip's length.
          duration = itemEvent.delay;
          break;   
        case ItemEventId.Dissolve:
        case ItemEventId.Pipe_Out:
        case ItemEventId.Bullet_Dissolve:
          // Invoke calls DelayedDissolve by name after the delay while the smoke shows at once;
          // the event reports 1 s whatever the delay.
          Invoke("DelayedDissolve", itemEvent.delay);
          for (int i = 0; i < dissolveSmoke.Length; ++i) {
            dissolveSmoke [i].SetActive (true);
          }
          duration = 1.0f;
          break;
        case ItemEventId.Pipe_In:
        case ItemEventId.Appear:
          this.PlayAnimation(IDLE_ANIMATION, true);
          duration = 1.0f;
          break;
      }

      return duration;
    }
    
    private void PlayAnimation(string anistr, bool loop)
    {
      if (currentClimber != null)
      {
        Animation animation = currentClimber.GetComponent<Animation>();
        // Each play rewinds the clip to time 0 at normal speed before starting it.
        animation[anistr].speed = 1;
        animation[anistr].time = 0;
        if (loop)
          animation.wrapMode = WrapMode.Loop;
        else
          animation.wrapMode = WrapMode.Once;
        animation.Play(anistr);
      }
    }

        IEnumerator DelayPlayIdle(float delay)
    {
      yield return new WaitForSeconds(delay);
      // Resumes the idle loop after the delay even if another clip started meanwhile.
      PlayAnimation (IDLE_ANIMATION, true);
    }

    void DelayedDissolve()
    {
      PlayAnimation("delete", false);
    }

    void SetTmpSprite (string name)
    {
    }
  }
}
