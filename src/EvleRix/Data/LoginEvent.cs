/*
 * Login payload: the CommonEvent fields plus account_type. Two logins are equal when account,
 * account type, game server, primary level and timestamp match. The hash uses account, type,
 * server and timestamp, all of them compared, so equal logins hash alike.
 */
using System;
using System.Text;

namespace EvleRix.Data
{
	public class LoginEvent:CommonEvent
	{
		public string account_type;

		public override bool Equals (object obj)
		{ 
			LoginEvent loginEvent = obj as LoginEvent;
			if (loginEvent == null) {
				return false;
			}
			bool accountIsSame = account.Equals (loginEvent.account);
			bool accountTypeIsSame = account_type.Equals (loginEvent.account_type);
			bool serverNameIsSame = gameserver.Equals (loginEvent.gameserver);
			bool levelIsSame = level1.Equals(loginEvent.level1);
			bool timestampIsSame = timestamp.Equals (loginEvent.timestamp);
			if (accountIsSame && accountTypeIsSame && serverNameIsSame && timestampIsSame&&levelIsSame) {
				return true;
			}
			return false;

		}

		public override int GetHashCode ()
		{
			StringBuilder stringBuilder = new StringBuilder ();
			stringBuilder.Append (account).Append (account_type).Append (gameserver).Append(timestamp);
			return stringBuilder.ToString().GetHashCode();
		}
	}
}
