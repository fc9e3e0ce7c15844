/*
 * SendData wraps an app key, a timestamp and a JSON string held in the encrypt field.
 * SendTagDataLimit keeps a trigger count, starting at 0, beside its maximum.
 */
namespace EvleRix.Data
{
	public class SendData
	{
		public string app_key;
		public long timestamp;
		public string encrypt;

        public SendData(string appKey,long timeStamp,string jsonData)
        {
            app_key = appKey;
            timestamp = timeStamp;
            encrypt = jsonData;

        }
    }
	public class SendTagDataLimit
	{
        public int m_TriggerCount = 0;
        public int m_MaxTriggerCount;
		public SendTagDataLimit(int maxTriggerCount)
		{
			m_MaxTriggerCount = maxTriggerCount;


		}
	}
}
