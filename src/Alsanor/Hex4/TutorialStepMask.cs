/*
 * Declares one step value, TouchSkillAndPop, which takes the default value 0.
 */
namespace Alsanor.Hex4
{
    public enum TutorialStepMask
    {
        TouchSkillAndPop,
    }
}
