/*
 * Spine-Unity interfaces for components that expose an AnimationState, a Skeleton or a
 * SkeletonDataAsset, plus mesh buffer data and the delegates that receive it.
 */
namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }

    public interface ISkeletonDataAssetComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    /// <summary>
    /// A struct, so a delegate receives a copy of its fields, but the arrays are references, so
    /// writes into them reach the caller's buffers.
    /// </summary>
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
