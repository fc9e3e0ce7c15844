/*
 * Three body states for a beginner example; Idle is 0 and the default.
 */
namespace Spine.Unity.Examples
{
    public enum SpineBeginnerBodyState
    {
        Idle,
        Running,
        Jumping,
    }
}
