/*
 * Level-change payload, separate from CommonEvent. Two events are equal when account, timestamp,
 * level, level type and game server match. The hash concatenates account, level, timestamp and
 * level type, all of them compared fields, so equal events hash alike. Example: "a", 3, 100,
 * "level1" hashes the string "a3100level1".
 */
using System;
using System.Text;

namespace EvleRix.Data
{
	public class LevelEvent
	{
		public long timestamp;
		public string account;
		public string deviceid;
		public string platform;
		public string channel;
		public string region;
		public string gameserver;
		public int level;
		public string version;
		public string  level_type;

		public override bool Equals (object obj)
		{
			LevelEvent levelEvent = obj as LevelEvent;
			if (levelEvent == null)
			{
				return false;
			}
			bool accountIsSame = account.Equals(levelEvent.account);
			bool timestampIsSame = timestamp.Equals(levelEvent.timestamp);
			bool levelIsSame = level.Equals(levelEvent.level);
			bool levelTypeIsSame = level_type.Equals(levelEvent.level_type);
			bool gameServerIsSame = gameserver.Equals(levelEvent.gameserver);
			if (accountIsSame && timestampIsSame && levelIsSame && levelTypeIsSame&&gameServerIsSame)
			{
				return true;
			}
			return false;
		}
		public override int GetHashCode ()
		{
			StringBuilder stringBuilder = new StringBuilder ();
            stringBuilder.Append(account).Append(level).Append(timestamp).Append(level_type);
			return stringBuilder.ToString ().GetHashCode ();
		}
	}
	
}
