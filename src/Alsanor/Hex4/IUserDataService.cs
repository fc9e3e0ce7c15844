namespace Alsanor.Hex4
{
    /// <summary>
    /// The signed on-device store that holds the user save.
    /// </summary>
    public interface IUserDataService : IKeyValueStore
    {
    }
}
