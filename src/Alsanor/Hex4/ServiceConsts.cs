namespace Alsanor.Hex4
{
    public static class ServiceConsts
    {
        public const string SBS_ID_CI = "YOUR_SBS_CI_ID";
        public const string SBS_ID_STAGING = "YOUR_SBS_STAGING_ID";
        public const string SBS_ID_PRODUCTION = "YOUR_SBS_PRODUCTION_ID";
        public const string SBS_ID_CI_SECRET = "YOUR_SBS_CI_SECRET";
        public const string SBS_ID_STAGING_SECRET = "YOUR_SBS_STAGING_SECRET";
        public const string SBS_ID_PRODUCTION_SECRET = "YOUR_SBS_PRODUCTION_SECRET";

        public const string SBS_KV_BUCKET_USER_DATA = "userData";
        public const string SBS_KV_BUCKET_COMMAND = "Command";
        public const string SBS_KV_BUCKET_RECORD = "Record";

        public const string FB_ID_CI = "YOUR_FACEBOOK_CI_APP_ID";
        public const string FB_ID_STAGING = "YOUR_FACEBOOK_STAGING_APP_ID";
        public const string FB_ID_PRODUCTION = "YOUR_FACEBOOK_PRODUCTION_APP_ID";

        public static string CurrentSbsId;

        public const string ANDROID_CHANNEL_JP = "1";
        public const string ANDROID_CHANNEL_GLOBAL = "2";
        public const string IOS_CHANNEL_DEFAULT = "3";

        public const string APP_ENV_APL = "HEX4_APL";
        public const string APP_ENV_PRD = "HEX4_Production";
        public static string cur_app_env = string.Empty;

        public static string user_data_server_host = "https://api.puzzlegame.example";
        public static string pushlog_host = "pushlog.puzzlegame.example";
        
        public static bool isServerRespond = false;

        public static string GetResourceURL()
        {
            string hostres = string.Empty;
            if (IsEnvApl())
            {
                hostres = "http://127.0.0.1:8080";
            }
            else
            {
                hostres = "http://127.0.0.1:8080";
            }
            return hostres;
        }
        public static bool IsEnvApl()
        {
            return cur_app_env == APP_ENV_APL;
        }
    }
}
