/*
 * Empty internal class with only a parameterless constructor and no other members.
 */
namespace Assets.Sources.Hex4.App.Commands.Init
{
    internal class UpdateCalculatedLevelSettingsSignal
    {
        public UpdateCalculatedLevelSettingsSignal()
        {
        }
    }
}
