namespace Alsanor.Hex4
{
    /// <summary>
    /// Marks a climber placed by a skill or boost: at the top it clears its cell instead of
    /// counting as a lost climber.
    /// </summary>
    public class HelpClimber : Hex4Component
    {
    }
}
