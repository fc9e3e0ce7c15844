/*
 * Tag strings by which Sender keys trigger limits, duplicate checks and cache reloading; they also
 * appear in serialized data.
 */
namespace EvleRix.Data
{
    public class Tag
    {
        public const string CHARGE_TAG = "charge";

        public const string DEVICE_TAG = "device";

        public const string LEVEL_TAG = "level";

        public const string LOGIN_TAG = "login";

        public const string STARTUP_TAG = "startup";

        public const string TICK_TAG = "tick";

        public const string TOKEN_TAG = "token";
    }
}
