/*
 * Carries per-call options for InitItem: whether to use level data, and hit points.
 */
namespace Alsanor.Hex4
{
    public class InitItemOptionsVO
    {
        public bool initFromLevelData;
        public int hitpoints = -1;
    }
}
