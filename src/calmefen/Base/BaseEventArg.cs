namespace calmefen.Base
{
    /// <summary>
    /// Root of every value passed through EventManager and UIManager.
    /// </summary>
    public class BaseValue
    {
    }

    /// <summary>
    /// Payload of an event. Handlers are looked up by the exact type of the argument.
    /// </summary>
    public class BaseEventArg : BaseValue
    {
    }
}
