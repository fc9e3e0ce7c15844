/*
 * Finishes a won round once the end-of-round bonus sequence is over. It updates level data and
 * reports a won match result. It then enters the Winning phase and applies any active score-up
 * bonus to the score. Next it works out the star count and coin reward, clears the force-quit
 * marker and saves the user. It then opens a treasure-box, serial-level or ordinary victory
 * screen, depending on the current level's type. Finally it stores the score and stars in the
 * shared UI state and updates win achievement data.
 */
namespace Alsanor.Hex4
{
    public class HandleLastHurrahFinished : HandleScreenFlow
    {
        [Inject]
        public IScore score { get; set; }

        [Inject]
        public HandleMatchEndSignal handleMatchEnd { get; set; }

        [Inject]
        public TrackFunnelSignal trackFunnel { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public IMiniCharDic miniCharDic { get; set; }

        [Inject]
        public DelayScreenFlow delayScreenFlow { get; set; }

        [Inject]
        public PlayUIAnimationSignal playUIAnimationSignal { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public HandleWinHelper handlewWinHelper {get;set;}

        [Inject]
        public IActivityConfig activity { get; set; }

        public override void Execute()
        {
            handlewWinHelper.UpdateLevelDataAtLastHurrahFinished ();

            var m_LevelType = LevelType.GetLevelType (levelList.currentLevelIndex);

            handleMatchEnd.Dispatch(RoundStats.Result.Won);
            phases.Enter(PhaseType.Winning);
            // The boosted score replaces score.amount here, so the star count, the victory view
            // and the UI state below all use the bonus value.
            score.amount = CheckScoreUpActivity(score.amount);
            var openViewParams = new UIViewArgs.OpenVictoryViewArg();

            int new_star_count = levelList.level.GetStarsForScore( score.amount );
            // A win always shows at least one star. A score below the first star threshold still
            // gives 1.
            new_star_count = new_star_count < 1 ? 1 : new_star_count;
            openViewParams.starCount = new_star_count;
            openViewParams.gameScore = score.amount;

            var customLevelItem = ModelInstance.Instance.customLevelDic.GetItemByLevel( ModelInstance.Instance.levelListService.currentLevelIndex );

            openViewParams.rewardCount = handlewWinHelper.CheckCoinUpActivity(customLevelItem.coin_award);
            openViewParams.firstClearedRewardCount = uiState.victoryView.firstClearedRewardCount;
            // The remaining moves are shown on the victory view. For example, maxMoves 25 with 18
            // moves used gives 7.
            openViewParams.remainMoveTimesWinGame = round.maxMoves - round.moves;


            // The force-quit level is reset to -1 before the user is saved, so the saved data no
            // longer points at this level.
            ModelInstance.Instance.user.LastForceQuitLevelID = -1;
            ModelInstance.Instance.saveUser.Dispatch ( false );
            // Treasure levels are checked first and serial levels second. Only the fallback
            // victory view receives openViewParams with the score, reward and remaining moves.
            if (LevelType.IsTreasureLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
            {
                int clearingLevelID = ModelInstance.Instance.levelListService.currentLevelIndex;

                calmefen.UIManager.OpenUI<global::TreasureBoxLevelCompleted_UGUI>( new UIViewArgs.OpenMapTreasureBoxStartViewArg()
                {
                    unlockLevelID = TreasureConfig.GetUnlockLevelID(clearingLevelID),
                    isClearLevel = true,
                    clearLevelID = clearingLevelID,
                    starCount = new_star_count,
                } );
            }
            else if (LevelType.IsSerialLevel(ModelInstance.Instance.levelListService.currentLevelIndex))
            {
                int clearingLevelID = ModelInstance.Instance.levelListService.currentLevelIndex;
                // Serial progress is advanced before the completed screen opens. That screen gets
                // the same serial id.
                SerialLevelConfig.AdvanceProgress( SerialLevelConfig.GetSerialID(clearingLevelID));
                calmefen.UIManager.OpenUI<global::SerialLevelCompleted_UGUI>( new UIViewArgs.OpenSerialLevelViewArg()
                    {
                        serialId = SerialLevelConfig.GetSerialID(clearingLevelID),
                        openFromMap = false,
                        isClearLevel = true,
                        clearLevelID =clearingLevelID,
                    } );
            }
            else
            {
                calmefen.UIManager.OpenUI<global::VictoryView_UGUI>( openViewParams );
            }

            // TrackEvent only writes the star count into uiState.levelInfo.
            TrackEvent(new_star_count);
            uiState.victoryView.scoreAmount = score.amount;
            uiState.victoryView.starAmount = new_star_count;

            handlewWinHelper.UpdateWinAchievementData ();
        }
        void TrackEvent ( int stars )
		{
            uiState.levelInfo.starsCount = stars;
        }
        /// <summary>
        /// The bonus rate is a percentage added on top and the result is truncated by the int cast.
        /// For example, 1000 at rate 20 gives 1000 * 1.2 = 1200, and 999 at rate 15 gives 1148.85,
        /// which becomes 1148.
        /// </summary>
        int CheckScoreUpActivity(int gameScore)
        {
            if (activity.IsOpenedActivity(ActivityType.LevelScoreUp))
            {
                return (int)(gameScore * ((activity.levelScoreUpRate + 100f) / 100f));
            }
            else
            {
                return gameScore;
            }
        }
    }
}
