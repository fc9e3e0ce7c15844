/*
 * Holds the SDK's in-memory session state as a singleton created on first access: credentials,
 * account and device info, version, a server clock offset and a startup counter. Init must run
 * before the event builders or accessors, because they read m_AccountInfo, m_DeviceInfo and
 * m_Version, which it creates. Each Set*Event method fills the event passed in and returns that
 * same instance with identity fields and a server-corrected timestamp. The keys c_Level1 to
 * c_Level5 address the account's primary level and its four custom levels.
 */
using System;
namespace EvleRix.Data
{
	public class PermanentDataManager
	{
		public const string c_Level1 = "level1";
		public const string c_Level2 = "level2";
		public const string c_Level3 = "level3";
		public const string c_Level4 = "level4";
		public const string c_Level5 = "level5";
		/// <summary>
		/// Starts true, so IsDev reads true until Init stores the caller's flag.
		/// </summary>
		private bool m_IsDev = true;
		private Account m_AccountInfo;
		private Device m_DeviceInfo;
		private Version m_Version;
		private string m_AppKey;
		private string m_AppSecret;
		/// <summary>
		/// Server seconds minus local epoch seconds; adding it to local time gives server-aligned
		/// timestamps. It is 0 until the first SetTimeStamp.
		/// </summary>
		private long m_TimeStampDiff;
		/// <summary>
		/// Next startup sequence number, starting at 0 and kept only in memory.
		/// </summary>
		private int m_StartUpSumID;
		private bool m_IsInited;
		private static PermanentDataManager instance;

        public bool IsInited { get    {        return m_IsInited;    }    }
		public bool IsDev { get {return m_IsDev;}}
		public static PermanentDataManager Instance
		{
			get {
				if (instance == null)
				{
					instance = new PermanentDataManager();
				}
				return instance;
			}
		}
        /// <summary>
        /// Each call replaces the account and device objects with new ones.
        /// </summary>
        public void Init(string appKey, string appSecret, string channel, string platform, bool isDev)
        {
            m_IsInited = true;
            m_IsDev = isDev;
            m_Version = new Version(PitayaDataUtils.GetVersion());
            m_AccountInfo = new Account(channel, platform);
            m_DeviceInfo = new Device(PitayaDataUtils.GetDeviceID(), PitayaDataUtils.GetDeviceModel(), PitayaDataUtils.GetOpreatingSystem(), PitayaDataUtils.GetResolution(), PitayaDataUtils.GetMemorySize(), PitayaDataUtils.GetCpuName(), PitayaDataUtils.GetCountryCode());
            SetAppInfo(appKey, appSecret);
        }
        public void SetAppInfo(string appID, string appSecret)
        {
            m_AppKey = appID;
            m_AppSecret = appSecret;
        }
		/// <summary>
		/// Keeps only the offset. Example: the server sends 1000 while local epoch time is 990.4 s,
		/// so 9.6 rounds to an offset of 10.
		/// </summary>
		public void SetTimeStamp(long timeStamp)
		{
			DateTime statrTime = new DateTime (1970, 1, 1, 0, 0, 0, 0);
			TimeSpan ts = DateTime.UtcNow - statrTime;
            m_TimeStampDiff= Convert.ToInt64(timeStamp - ts.TotalSeconds);
		}
        /// <summary>
        /// Local epoch seconds plus the offset, rounded. Continuing the example, 995.2 s local time
        /// gives 1005.
        /// </summary>
        public long GetCurrentTimeStamp()
        {
            DateTime statrTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64((DateTime.UtcNow - statrTime).TotalSeconds + m_TimeStampDiff);
        }
        public long GetMillisecond()
        {
            DateTime statrTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Ticks / 10000 gives milliseconds. The offset is in seconds, so it is scaled by 1000.
            return Convert.ToInt64((DateTime.UtcNow - statrTime).Ticks / 10000 + m_TimeStampDiff * 1000);
        }
  
        public string GetAppKey()
        {
            return m_AppKey;
        }
        public string GetAppSecret()
        {
            return m_AppSecret;
        }
        /// <summary>
        /// Builds "&lt;timestamp&gt;_&lt;account id&gt;_&lt;10 guid chars&gt;" and cuts it to 64
        /// characters.
        /// </summary>
        public string GenerateTokenId()
        {
            Guid guid = Guid.NewGuid();
            string guidStr = guid.ToString();
            // A GUID string has 36 characters and its last group starts at index 24, so this takes
            // that group without its first and last digits.
            string subStr = guidStr.Substring(guidStr.Length - 11, 10);
            string str =  string.Format("{0}_{1}_{2}", GetCurrentTimeStamp(), GetAccountID(), subStr);
            // Example: a 10-digit timestamp and a 20-character account give 10+1+20+1+10 = 42
            // characters, kept whole. A 50-character account gives 72, cut to 64, which drops 8 of
            // the guid characters.
            if (str.Length > 64)
            {
                str = str.Substring(0, 64);
            }
            return str;
        }
        /// <summary>
        /// Returns the instance it was given, which lets callers cast back to a subclass.
        /// </summary>
        public DeviceEvent SetDeviceEvent(DeviceEvent deviceEvent)
        {
            deviceEvent.deviceid = m_DeviceInfo.GetDeviceID();
            deviceEvent.model = m_DeviceInfo.GetDeviceModel();
            deviceEvent.os = m_DeviceInfo.GetOperatingSystem();
            deviceEvent.display = m_DeviceInfo.GetResolusion();
            deviceEvent.ram = m_DeviceInfo.GetMemorySize();
            deviceEvent.cpu = m_DeviceInfo.GetCpu();
            deviceEvent.timestamp = this.GetCurrentTimeStamp();
            deviceEvent.region = m_DeviceInfo.GetRegion();
            deviceEvent.channel = m_AccountInfo.GetChannel();
            deviceEvent.platform = m_AccountInfo.GetPlatform();
            deviceEvent.version = this.GetVersion();
            return deviceEvent;
        }
        /// <summary>
        /// Each call uses up one sequence number, so two calls get 0 and 1 even if the first event
        /// is never sent. event_time is in server-aligned milliseconds; timestamp is in seconds.
        /// </summary>
        public StartUpEvent SetStartUpEvent(StartUpEvent startUpEvent)
        {
            startUpEvent.timestamp = this.GetCurrentTimeStamp();
            startUpEvent.deviceid = this.GetDeviceId();
            startUpEvent.platform = this.GetPlatform();
            startUpEvent.channel = this.GetChannel();
            startUpEvent.region = this.GetRegion();
            startUpEvent.version = this.GetVersion();
            startUpEvent.model = m_DeviceInfo.GetDeviceModel();
            startUpEvent.os = m_DeviceInfo.GetOperatingSystem();
            startUpEvent.event_time = this.GetMillisecond();
            startUpEvent.sequence = m_StartUpSumID;
            m_StartUpSumID++;
            return startUpEvent;
        }
        public LevelEvent SetLevelEvent(LevelEvent levelEvent)
        {
            levelEvent.account = m_AccountInfo.GetAccountId();
            levelEvent.channel = m_AccountInfo.GetChannel();
            levelEvent.gameserver = m_AccountInfo.GetGameServer();
            levelEvent.platform = m_AccountInfo.GetPlatform();
            levelEvent.region = m_DeviceInfo.GetRegion();
            levelEvent.deviceid = m_DeviceInfo.GetDeviceID();
            levelEvent.timestamp = this.GetCurrentTimeStamp();
            levelEvent.version = this.GetVersion();
            levelEvent.level = m_AccountInfo.GetLevel();
            return levelEvent;
        }
        /// <summary>
        /// Generic over CommonEvent, so subclasses such as LoginEvent and TokenEvent come back as
        /// their own type with their extra fields intact. All five level slots are copied.
        /// </summary>
        public T SetEventCommonData<T>(T commonEvent) where T:CommonEvent
        {
            commonEvent.account = m_AccountInfo.GetAccountId();
            commonEvent.channel = m_AccountInfo.GetChannel();
            commonEvent.gameserver = m_AccountInfo.GetGameServer();
            commonEvent.level1 = m_AccountInfo.GetLevel();
            commonEvent.level2 = m_AccountInfo.GetCustomizeLevel1();
            commonEvent.level3 = m_AccountInfo.GetCustomizeLevel2();
            commonEvent.level4 = m_AccountInfo.GetCustomizeLevel3();
            commonEvent.level5 = m_AccountInfo.GetCustomizeLevel4();
            commonEvent.platform=m_AccountInfo.GetPlatform();
			commonEvent.region = m_DeviceInfo.GetRegion();
			commonEvent.deviceid = m_DeviceInfo.GetDeviceID();
			commonEvent.timestamp = this.GetCurrentTimeStamp();
			commonEvent.version = this.GetVersion();
            return commonEvent;
        }
        public String GetVersion()
        {
            return m_Version.GetVersion();
        }
        public int GetSdkVersion()
        {
            return m_Version.GetCurrentSdkVersion();
        }
   
        public void SetAccountID(String accountID)
        {
            m_AccountInfo.SetAccountID(accountID);
        }

        public void SetPlatform(String platform)
        {
            m_AccountInfo.SetPlatform(platform);
        }
        public void SetChannel(String channel)
        {
            m_AccountInfo.SetChannel(channel);
        }
        public void SetGameServer(String serverName)
        {
            m_AccountInfo.SetGameServer(serverName);
        }

        /// <summary>
        /// level1 writes the primary level and level2 to level5 write custom levels 1 to 4; any
        /// other key is ignored.
        /// </summary>
        public void SetLevel(int level, String levelType)
        {
            switch (levelType)
            {
                case c_Level1:
                    m_AccountInfo.SetLevel(level);
                    break;
                case c_Level2:
                    m_AccountInfo.SetCustomizeLevel1(level);
                    break;
                case c_Level3:
                    m_AccountInfo.SetCustomizeLevel2(level);
                    break;
                case c_Level4:
                    m_AccountInfo.SetCustomizeLevel3(level);
                    break;
                case c_Level5:
                    m_AccountInfo.SetCustomizeLevel4(level);
                    break;
                default:

                    break;
            }
        }
		public void SetAccountType(string accountType)
		{
			m_AccountInfo.SetAccountType(accountType);
		}
        public String GetPlatform()
        {
            return m_AccountInfo.GetPlatform();
        }
        public String GetChannel()
        {
            return m_AccountInfo.GetChannel();
        }
        public String GetAccountID()
        {
            return m_AccountInfo.GetAccountId();
        }
        public String GetAcctounType()
        {
            return m_AccountInfo.GetAccountType();
        }
        public String GetServerName()
        {
            return m_AccountInfo.GetGameServer();
        }
        /// <summary>
        /// Mirrors SetLevel; an unknown key returns 0.
        /// </summary>
        public int GetLevel(String levelType)
        {
            int level = 0;
            switch (levelType)
            {
                case c_Level1:
                    level = m_AccountInfo.GetLevel();
                    break;
                case c_Level2:
                    level = m_AccountInfo.GetCustomizeLevel1();
                    break;
                case c_Level3:
                    level = m_AccountInfo.GetCustomizeLevel2();
                    break;
                case c_Level4:
                    level = m_AccountInfo.GetCustomizeLevel3();
                    break;
                case c_Level5:
                    level = m_AccountInfo.GetCustomizeLevel4();
                    break;
                default:

                    break;
            }
            return level;
        }


        public String GetDeviceId()
        {
            return m_DeviceInfo.GetDeviceID();
        }
        public String GetRegion()
        {
            return m_DeviceInfo.GetRegion();
        }
		public void SetCountryCode(String region)
		{
			m_DeviceInfo.SetRegion(region);
		}
    }
}
