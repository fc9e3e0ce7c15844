using UnityEngine;
using Spine.Unity;

/// <summary>
/// Keeps this object on a bone of a SkeletonGraphic: each LateUpdate it takes the bone's world
/// position, and unless followLocalScaleY is off its vertical scale. It stops following when the
/// skeleton is destroyed.
/// </summary>
public class SpineBoneFollower : MonoBehaviour
{
    /// <summary>
    /// Skeleton units to canvas units, Unity's reference pixels per unit.
    /// </summary>
    const float PIXELS_PER_UNIT = 100f;

    public bool followLocalScaleY = true;

    SkeletonGraphic _skeletonGraphic;
    string _boneName;
    Spine.Bone _bone;
    float _restScaleY;

    public void SetBone(SkeletonGraphic skeletonGraphic, string boneName)
    {
        _skeletonGraphic = skeletonGraphic;
        _boneName = boneName;
        _bone = null;
        _restScaleY = transform.localScale.y;
    }

    void LateUpdate()
    {
        if (_skeletonGraphic == null)
        {
            return;
        }
        if (_bone == null)
        {
            Spine.Skeleton skeleton = _skeletonGraphic.Skeleton;
            _bone = skeleton != null ? skeleton.FindBone(_boneName) : null;
            if (_bone == null)
            {
                return;
            }
        }
        Vector3 local = new Vector3(_bone.WorldX * PIXELS_PER_UNIT, _bone.WorldY * PIXELS_PER_UNIT, 0f);
        Vector3 position = _skeletonGraphic.transform.TransformPoint(local);
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        if (followLocalScaleY)
        {
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(scale.x, _restScaleY * _bone.WorldScaleY, scale.z);
        }
    }
}
