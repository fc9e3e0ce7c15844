/*
 * Startup payload with device and build fields, the conversion key, a per-session sequence number
 * and a millisecond event_time. Equality compares key, timestamp, device id, channel and platform.
 * The hash concatenates key, timestamp and device id, all of them compared, so equal events hash
 * alike. sequence and event_time are not compared.
 */
using System;
using System.Text;

namespace EvleRix.Data
{
	public class StartUpEvent
	{
		public long timestamp;
		public string key;
		public string deviceid;
		public string platform;
		public string channel;
		public string region;
		public int sequence;
		public string version;
		public string model;
		public string os;
		public long event_time;

		public override bool Equals (object obj)
		{
			StartUpEvent startUp = obj as StartUpEvent;
			if (startUp == null)
			{
				return false;
			}
			bool keyIsSame = key.Equals(startUp.key);
			bool timestampIsSame = timestamp.Equals(startUp.timestamp);
			bool deviceIdIsSame = deviceid.Equals(startUp.deviceid);
			bool channelIsSame = channel.Equals(startUp.channel);
			bool platformIsSame = platform.Equals(startUp.platform);
			if (keyIsSame && timestampIsSame && deviceIdIsSame && channelIsSame && platformIsSame)
			{
				return true;
			}
			return false;
		}
		public override int GetHashCode ()
		{
			StringBuilder stringBuilder = new StringBuilder ();
			stringBuilder.Append (key).Append (timestamp).Append(deviceid);
			return stringBuilder.ToString ().GetHashCode ();
		}
	}
}
