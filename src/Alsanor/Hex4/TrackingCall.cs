/*
 * Carries the data for one tracking event: an id, funnel and level details, round statistics,
 * purchases and boosts, account totals, and optional payloads for payments, boosts, missions,
 * updates, puzzles, social actions and language changes. The constructor gives strings empty
 * values and dictionaries new instances, so callers can add counts without null checks. Stats
 * condenses a list of ints into min, max, mean, median and total.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class TrackingCall
	{
		public int frinedCount;

		public int inviteFriendCount;

		public TrackingCall()
		{
			funnelName = string.Empty;
			currentLevelName = string.Empty;
			// The payload properties, transactionData among them, start out null.
			transactionData = null;
			itemsBought = new Dictionary<string, int>();
			boostsUsed = new Dictionary<BoostType, int>();
			purchasedBoostsUsed = new Dictionary<BoostType, int>();
			// appTracking starts with an empty maxLevelName rather than null.
			appTracking = new AppTrackingData { maxLevelName = string.Empty };
		}

		public TrackingCallId id { get; set; }

		public int funnelId { get; set; }

		public string funnelName { get; set; }

		public AppTrackingData appTracking { get; set; }

		public int currentLevel { get; set; }

		public string currentLevelName { get; set; }

		public int moves { get; set; }

		public int score { get; set; }

		public int maxMoves { get; set; }

		public RoundStats.Result result { get; set; }

		public int companionUsed { get; set; }

		public int extraMovesBought { get; set; }

		public int objectiveItemsRequired { get; set; }

		public int objectiveItemsCollected { get; set; }

		public int singleMovesCreated { get; set; }

		public int doubleMovesCreated { get; set; }

		public int bulletsCreated { get; set; }

		public int bombsCreated { get; set; }

		public int rainbowsCreated { get; set; }

		public int supersMerged { get; set; }

		public int movesCompanionCharged { get; set; }

		public int averageAmountMovesBeforeCompanion { get; set; }

		public int possibleAmountCompanionCharges { get; set; }

		public Stats cascadesStats { get; set; }

		public Stats possibleMovesStats { get; set; }

		public IDictionary<string, int> itemsBought { get; set; }

		public IDictionary<BoostType, int> boostsUsed { get; set; }

		public IDictionary<BoostType, int> purchasedBoostsUsed { get; set; }

		public TrackCurrencyTransaction.TransactionData transactionData { get; set; }

		public int stars { get; set; }

		public int prechargeFriends { get; set; }

		public int[] preStageItemID { get; set; }

		public int allStars { get; set; }

		public int allDiamonds { get; set; }

		public int allCoins { get; set; }

		public int allAvatarItemNum { get; set; }

		public int allMiniNum { get; set; }

		public int[] allMiniID { get; set; }

		public int dailyMissionNum { get; set; }

		public int normalMissionNum { get; set; }

		public int energyCost { get; set; }

		public int companionSkill { get; set; }

		public int lucky_bonus { get; set; }

		public bool isGoldBonus { get; set; }

		public long saveVer { get; set; }

		public int avatarID { get; set; }

		public int skill_times { get; set; }

		public int[] itemIDofAvatar { get; set; }

		public int miniID { get; set; }

		public string level_objective { get; set; }

		public TrackPayment.TrackPaymentData trackPaymentData { get; set; }

		public TrackBoosts.TrackBoostData trackBoostData { get; set; }

		public TrackMission.TrackMissionData trackMissionData { get; set; }

		public TrackForceUpdate.TrackForceUpdateData trackForceUpdateData { get; set; }

		public string bonus_name { get; set; }

		public int bonus_rarity { get; set; }

		public TrackPuzzle.TrackPuzzleData trackPuzzleData { get; set; }

		public TrackSocial.TrackSocialData trackSocialData { get; set; }

		public TrackChangeLan.TrackChangLangData trackLangData { get; set; }

		/// <summary>
		/// Integer summary of samples; for an empty list, every field stays 0.
		/// </summary>
		public class Stats
		{
			public int min;

			public int max;

			public int mean;

			public int median;

			public int total;

			public Stats(List<int> data)
			{
				if(data.Count > 0)
				{
					// min starts at int.MaxValue so the first sample replaces it, while max starts
					// from the field's default of 0.
					min = int.MaxValue;
					// Sorts the caller's list in place, so the caller sees the new order.
					data.Sort();
					// For even counts this takes the lower middle: 1, 2, 3, 4 gives index 1, so
					// the median is 2.
					median = data[(data.Count - 1) / 2];

					for(int i = 0, count = data.Count; i < count; i++)
					{
						var value = data[i];
						total += value;
						min = Math.Min(min, value);
						max = Math.Max(max, value);
					}

					// Integer division truncates, so a total of 10 over 4 samples gives a mean of
					// 2.
					mean = total / data.Count;
				}
			}
		}
	}
}
