namespace Alsanor.Hex4
{
    /// <summary>
    /// Help texts, loaded from the "help_config" table.
    /// </summary>
    public interface IHelpConfig : IUpdateable
    {
    }
}
