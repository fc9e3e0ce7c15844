/*
 * Base event record holding account, device, platform, channel, region, server, five levels and
 * version, compared by value through Equals and GetHashCode.
 */
using UnityEngine;
using System;
using System.Text;

namespace EvleRix.Data
{
	public class CommonEvent
	{
		public long timestamp;
		public string account;
		public string deviceid;
		public string platform;
		public string channel;
		public string region;
		public string gameserver;
		public int level1;
		public int level2;
		public int level3;
		public int level4;
		public int level5;
		public string version;

		public CommonEvent()
		{
		}
		
		public override bool Equals( object obj) {
			
			CommonEvent e = obj as CommonEvent;
			if( e == null) {
				return false;
			}

			// Only account, timestamp and the five levels decide equality; deviceid, platform,
			// channel, region, gameserver and version are ignored, and account must be non-null on
			// this instance.
			var AccountEqual = account.Equals(e.account);
			var timestampEqual = timestamp.Equals (e.timestamp);
			var level1Equal = level1.Equals (e.level1);
			var level2Equal = level2.Equals (e.level2);
			var level3Equal = level3.Equals (e.level3);
			var level4Equal = level4.Equals (e.level4);
			var level5Equal = level5.Equals (e.level5);

			if (AccountEqual && timestampEqual && level1Equal && level2Equal && level3Equal && level4Equal && level5Equal) {
				return true;
			}
			return false;
		}
		
		public override int GetHashCode ()
		{
			// The hash uses account, level1 and timestamp, a subset of the Equals fields, so equal
			// events hash alike; for example "a", 3, 10 gives "a310".
			StringBuilder sb = new StringBuilder ();
			sb.Append (account);
			sb.Append (level1);
			sb.Append (timestamp);
			
			return sb.ToString ().GetHashCode ();
		}
	}
}
