/*
 * Device snapshot event whose equality rests on timestamp, device id, channel and platform.
 */
using UnityEngine;
using System;
using System.Text;
namespace EvleRix.Data
{
	public class DeviceEvent
	{
		public long timestamp;
		public string deviceid;
		public string model;
		public string os;
		public string display;
		public string ram;
		public string cpu;
		public string platform;
		public string channel;
		public string region;
		public string version;

		public DeviceEvent()
		{
		}
		
		public override bool Equals( object obj) {
			
			DeviceEvent e = obj as DeviceEvent;
			if( e == null) {
				return false;
			}

			var timestampEqual = timestamp.Equals (e.timestamp);
			// deviceid, channel and platform are read through this instance, so they must be
			// non-null here; model, os, display, ram, cpu, region and version do not affect
			// equality.
			var deviceEqual = deviceid.Equals(e.deviceid);
			var channelEqual = channel.Equals(e.channel);
			var platEqual = platform.Equals (e.platform);
			if (timestampEqual && deviceEqual && channelEqual && platEqual) {
				return true;
			}
			return false;
		}

		public override int GetHashCode () {
			// Hashes deviceid followed by timestamp, so "d1" and 7 give "d17".
			StringBuilder sb = new StringBuilder ();
			sb.Append (deviceid);
			sb.Append (timestamp);
			
			return sb.ToString ().GetHashCode ();
		}

	}
}
