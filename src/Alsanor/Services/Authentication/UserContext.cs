namespace Alsanor.Services.Authentication
{
    /// <summary>
    /// The credentials an SBS request is sent and signed with. A request that must be signed
    /// needs all three.
    /// </summary>
    public class UserContext
    {
        public string user_id;
        public string password;
        public string device_id;

        public UserContext(string userId, string password, string deviceId)
        {
            user_id = userId;
            this.password = password;
            device_id = deviceId;
        }
    }
}
