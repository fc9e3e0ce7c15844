/*
 * Lets other code switch a Spine skeleton's animation by name. The animation goes back to
 * InitalStateName whenever the component is enabled or disabled, including in the editor.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

[ExecuteInEditMode]
public class SetSpineAnimation : MonoBehaviour
{
    public SkeletonAnimation _skeletonAnimation;

    public string InitalStateName = string.Empty;

    public void SetAnimation (string animationName)
    {
		_skeletonAnimation.AnimationName = animationName;
    }

    /// <summary>
    /// Resetting here as well as in OnDisable means the skeleton shows the initial state after
    /// every toggle.
    /// </summary>
    void OnEnable()
    {
        _skeletonAnimation.AnimationName = InitalStateName;
    }
    void OnDisable()
    {
        _skeletonAnimation.AnimationName = InitalStateName;
    }
}
