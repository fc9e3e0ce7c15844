/*
 * Device event that also carries an account, with equality and hashing extended to include it.
 */
using System;
using System.Text;
using UnityEngine;

namespace EvleRix.Data
{
	public class AccountDeviceEvent : DeviceEvent
	{
		public string account;

		public AccountDeviceEvent ():base() {
		}
		
		public override bool Equals( object obj) {
			
			AccountDeviceEvent e = obj as AccountDeviceEvent;
			if( e == null) {
				return false;
			}
			
			// Equals is called on this instance's fields, so account, deviceid, channel and
			// platform must be non-null here; the other event's fields may be null.
			var accountEqual = account.Equals(e.account);
			var timestampEqual = timestamp.Equals (e.timestamp);
			var deviceEqual = deviceid.Equals(e.deviceid);
			var channelEqual = channel.Equals(e.channel);
			var platEqual = platform.Equals (e.platform);
			if (accountEqual && timestampEqual && deviceEqual && channelEqual && platEqual) {
				return true;
			}
			return false;
		}
		
		public override int GetHashCode ()
		{
			// Concatenates account, deviceid and timestamp, all of which Equals compares, so "a",
			// "d", 5 becomes "ad5".
			StringBuilder sb = new StringBuilder ();
			sb.Append (account);
			sb.Append (deviceid);
			sb.Append (timestamp);
			
			return sb.ToString ().GetHashCode ();
		}
	}
}
