/*
 * Mutable holder for a player's account profile. The constructor sets channel and platform, and
 * separate setters and getters read and write the account id, game server, level, four customize
 * levels and account type one at a time.
 */
using UnityEngine;

namespace EvleRix.Data
{
	public class Account {
		/// <summary>
		/// String fields start as empty strings rather than null, so getters return "" until set;
		/// the int levels start at 0.
		/// </summary>
		string account = string.Empty;
		string gameserver = string.Empty;
		int level;
		int customizeLevel1;
		int customizeLevel2;
		int customizeLevel3;
		int customizeLevel4;
		string account_type = string.Empty;
		string platform = string.Empty;
		string channel = string.Empty;

		/// <summary>
		/// Arguments come as channel then platform, the reverse of how the fields are listed; both
		/// can be changed later through SetChannel and SetPlatform.
		/// </summary>
		public Account(string channelName, string platformName) {
			platform = platformName;
			channel = channelName;
		}

		/// <summary>
		/// Setters store values as given with no checks, so passing null replaces the empty default
		/// with null.
		/// </summary>
		public void SetAccountID(string accountID) {
			account = accountID;
		}

		public void SetGameServer(string serverName) {
			gameserver = serverName;
		}

		public void SetLevel(int playerLevel) {
			level = playerLevel;
		}

		public void SetCustomizeLevel1(int level) {
			customizeLevel1 = level;
		}

		public void SetCustomizeLevel2(int level) {
			customizeLevel2 = level;
		}

		public void SetCustomizeLevel3(int level) {
			customizeLevel3 = level;
		}

		public void SetCustomizeLevel4(int level) {
			customizeLevel4 = level;
		}

		public void SetAccountType(string accountType) {
			account_type = accountType;
		}

		public void SetChannel(string channelName) {
			channel = channelName;
		}

		public void SetPlatform(string platformName) {
			platform = platformName;
		}

		public int GetLevel() {
			return level;
		}

		public int GetCustomizeLevel1() {
			return customizeLevel1;
		}

		public int GetCustomizeLevel2() {
			return customizeLevel2;
		}

		public int GetCustomizeLevel3() {
			return customizeLevel3;
		}

		public int GetCustomizeLevel4() {
			return customizeLevel4;
		}

		public string GetAccountId() {
			return account;
		}

		public string GetAccountType() {
			return account_type;
		}

		public string GetChannel() {
			return channel;
		}

		public string GetPlatform() {
			return platform;
		}

		public string GetGameServer() {
			return gameserver;
		}
	}
}
