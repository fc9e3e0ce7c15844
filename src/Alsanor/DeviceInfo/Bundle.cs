namespace Alsanor.DeviceInfo
{
    /// <summary>
    /// The installed app bundle.
    /// </summary>
    public static class Bundle
    {
        public static string version
        {
            get { return UnityEngine.Application.version; }
        }
    }
}
