/*
 * Copies the color field onto the Spine skeleton's RGBA tint every frame, in play mode and in the
 * editor.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

[ExecuteInEditMode]
public class TintSpineSkeleton : MonoBehaviour
{	
	public SkeletonAnimation _skeletonAnimation;
	public Color color;
	
	void Awake()
	{
		// Calling Update here applies the tint as soon as the component loads, without waiting for
		// the first frame.
		Update();
	}

    void Update()
    {
		// The skeleton can still be null before the animation builds it, so the tint is skipped
		// until it exists.
		if(_skeletonAnimation != null && _skeletonAnimation.skeleton != null)
		{
			_skeletonAnimation.skeleton.R = color.r;
			_skeletonAnimation.skeleton.G = color.g;
			_skeletonAnimation.skeleton.B = color.b;
			_skeletonAnimation.skeleton.A = color.a;
		}
    }
}
