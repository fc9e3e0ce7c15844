/*
 * Release-stage labels ordered Final (0) through Alpha (3); Final is the default.
 */
namespace FENRIREL.UnityPods
{
    public enum VersionReleaseType
    {
        Final,
        ReleaseCandidate,
        Beta,
        Alpha,
    }
}
