/*
 * Base command for the tracking commands, holding the injected models plus helpers that copy user,
 * level and round data into a TrackingCall. Each Fill method wraps its work in a try block and
 * logs a fixed message to the Unity console on failure, so an error never reaches the caller;
 * fields assigned before the exception keep their values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using strange.extensions.context.api;

namespace Alsanor.Hex4
{
    public class TrackBase : strange.extensions.command.impl.Command
    {
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public GatherAppTrackingDataSignal gatherAppTrackingData { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }

        [Inject]
        public IMissionConfigList missionConfigs { get; set; }

        [Inject]
        public ICharacterInfoList avatarDic { get; set; }

        [Inject]
        public ICustomLevelDic customLevels { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        protected void FillUserData(TrackingCall trackingCall)
        {
            try {
            // Passes the call's appTracking object to the signal for the signal's listeners to
            // fill in.
            gatherAppTrackingData.Dispatch(trackingCall.appTracking);
            }
            catch (Exception)
            {
                Debug.LogError(" TrackBase  FillUserData error");
            }
        }

        protected void FillLevelData(TrackingCall trackingCall)
        {
            try{
            // currentLevel is 1-based and is set before the range check, so it stays set even when
            // the index is out of range: index 4 gives 5, and index -1 gives the name OutOfRange0.
            trackingCall.currentLevel = levelList.currentLevelIndex + 1;

            if (levelList.currentLevelIndex < levelList.levels.Count && levelList.currentLevelIndex >= 0)
            {
                ILevel level = levelList.level;
                trackingCall.currentLevelName = level.name;
                trackingCall.maxMoves = level.maxMoves;

                ICustomLevel customLevel = customLevels.GetItemByLevel(trackingCall.currentLevel - 1);
            }
            else
            {
                trackingCall.currentLevelName = "OutOfRange" + trackingCall.currentLevel;
            }
            }
            catch (Exception)
            {
                Debug.LogError(" TrackBase  FillLevelData error");
            }
        }

        protected void FillBelledexData(TrackingCall trackingCall)
        {
        }

        /// <summary>
        /// Sums every entry of user.levelStars, so [3, 2, 1] gives 6 and an empty list gives 0.
        /// </summary>
        int GetStarsOfLevelRange()
        {
            List<int> stars = user.levelStars;
            int count = 0;
            for (int index = 0; index < stars.Count; index++)
            {
                count += stars[index];
            }
            return count;
        }

        protected void FillRoundStats(TrackingCall trackingCall)
{
            try{
            trackingCall.moves = roundStats.moves;
            trackingCall.score = roundStats.score;
            trackingCall.stars = roundStats.stars;
            trackingCall.extraMovesBought = roundStats.extraMovesBought;
            trackingCall.itemsBought = roundStats.itemsBought;
            trackingCall.boostsUsed = roundStats.boostsUsed;
            trackingCall.purchasedBoostsUsed = roundStats.purchasedBoostsUsed;
            trackingCall.result = roundStats.result;
            trackingCall.objectiveItemsRequired = roundStats.objectiveItemsRequired;
            // Collected is capped at required: 12 collected of 10 required reports 10.
            trackingCall.objectiveItemsCollected = Math.Min(roundStats.objectiveItemsCollected, roundStats.objectiveItemsRequired);
            trackingCall.singleMovesCreated = roundStats.singleMovesCreated;
            trackingCall.doubleMovesCreated = roundStats.doubleMovesCreated;
            trackingCall.bulletsCreated = roundStats.bulletsCreated;
            trackingCall.bombsCreated = roundStats.bombsCreated;
            trackingCall.rainbowsCreated = roundStats.rainbowsCreated;
            trackingCall.supersMerged = roundStats.supersMerged;
            trackingCall.companionUsed = roundStats.companionUsed;
            trackingCall.prechargeFriends = roundStats.companionPrechargeHelpersAmount;
            // Negative charge counts are reported as 0.
            trackingCall.movesCompanionCharged = roundStats.movesCompanionCharged > 0 ? roundStats.movesCompanionCharged : 0;

            // The count check guards the division; for example a history of [2, 4] gives 6 divided
            // by 2, so 3.
            if (roundStats.movesCompanionChargedHistory.Count > 0)
            {
                trackingCall.averageAmountMovesBeforeCompanion = roundStats.movesCompanionChargedHistory.Sum() / roundStats.movesCompanionChargedHistory.Count;
            }

            if (roundStats.companionRequiredCharge > 0)
            {
                // Skipped when the required charge is zero or negative, leaving the field as it
                // was.
                trackingCall.possibleAmountCompanionCharges = roundStats.companionTotalCharge / roundStats.companionRequiredCharge;
            }

            // The cascade and possible-move histories are summarized through TrackingCall.Stats.
            trackingCall.cascadesStats = new TrackingCall.Stats(roundStats.cascadesHistory);
            trackingCall.possibleMovesStats = new TrackingCall.Stats(roundStats.possibleMovesHistory);
            }
            catch (Exception)
            {
                Debug.LogError(" TrackBase FillRoundStats error");
            }
 }
    }
}
