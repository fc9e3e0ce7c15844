using System;
using System.IO;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;
using calmefen;
using Entitas;
using Hex4Example;
using UnityEngine;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    /// <summary>
    /// The end of a level: the win with its last hurrah and victory screen, the loss with its
    /// offer of moves, pause, quit, retry and rewards. Test level 100016 is won and 100017 lost by
    /// the drag 14 -> 7 (a four-gem combo of fixed colours).
    /// </summary>
    public class EndTests
    {
        static IUser User
        {
            get { return ModelInstance.Instance.user; }
        }

        /// <summary>
        /// Level 1 is won when its 20 moves have scored over 2500: the victory screen shows the
        /// stars of the score, the level's coins and first-clear coins are paid, and the result is
        /// saved. The next level's button leads to the map, where level 1 shows its stars, and
        /// opens level 2's pop-up; a second start of the program finds the stars.
        /// </summary>
        [Fact]
        public void AWinShowsItsStarsPaysItsCoinsSavesTheResultAndOpensTheNextLevel()
        {
            GameMediator_UGUI game = StartLevel(1);
            ICustomLevel custom = ModelInstance.Instance.customLevelDic.GetItemByLevel(1);

            // The tutorial's move first, the only one it lets through.
            Drag(game, 29, 36);
            PlayBestMoves(game, 20);
            Assert.Equal(PhaseType.Winning, game.gamePhases.currentType);
            Assert.NotNull(UIManager.GetUIComponent<VictoryClearView_UGUI>());
            GameSession.WaitFor(() => UIManager.GetUIComponent<VictoryView_UGUI>(false) != null, 15f);

            int score = game.score.amount;
            int stars = Math.Max(1, game.level.GetStarsForScore(score));
            VictoryView_UGUI victory = UIManager.GetUIComponent<VictoryView_UGUI>();
            Assert.Equal("score_star_" + stars, victory.spineStars.AnimationState.GetCurrent(0).Animation.Name);
            Assert.Equal(score.ToString("N0", System.Globalization.CultureInfo.InvariantCulture), victory.textGameScore.text);
            Assert.Equal(score, User.GetLevelData(1).score);
            Assert.Equal(stars, User.GetLevelData(1).star);
            Assert.Equal(custom.coin_award + custom.first_award, User.coin);

            // The player watches the stars come before going on.
            Host.Wait(3f);
            GameSession.Click("VictoryView_UGUI.OnClickNextStage");
            Host.Wait(3f);
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Transform starNode = LevelNode(1).transform.Find("star");
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i < stars, starNode.GetChild(i).gameObject.activeSelf);
            }
            Assert.True(LevelNode(2).transform.Find("hungBt").gameObject.activeSelf);
            Assert.Equal(2, ModelInstance.Instance.levelListService.currentLevelIndex);
            Assert.Contains("levelTx: Level 2", Screen());
            Assert.Empty(Logged);

            Restart(false);
            GameSession.Click("IntroView_UGUI.OnClickStart");
            Host.Wait(2f);
            Assert.Contains("starNum: " + stars + "/", Screen());
            Assert.Equal(stars, User.GetLevelData(1).star);
            Assert.Equal(score, User.GetLevelData(1).score);
        }

        /// <summary>
        /// A coin-up win pays and shows the boosted coins; the level's configured coins stay.
        /// </summary>
        [Fact]
        public void AWinDuringTheCoinUpActivityPaysAndShowsTheBoostedCoinsAndKeepsTheConfiguredOnes()
        {
            GameMediator_UGUI game = StartLevel(1);
            ICustomLevel custom = ModelInstance.Instance.customLevelDic.GetItemByLevel(1);
            // Coins up by 50%: level 1's 25 coins become 37, its 50 first-clear coins 75.
            ModelInstance.Instance.activityConfigService.Update(JSON.Deserialize("[{\"id\":5,\"start_time\":\"2020-01-01 00:00:00\","
                + "\"end_time\":\"2099-12-31 23:59:59\",\"enabled\":true,\"extra\":\"50,1,100\"}]"));

            Drag(game, 29, 36);
            PlayBestMoves(game, 20);
            GameSession.WaitFor(() => UIManager.GetUIComponent<VictoryView_UGUI>(false) != null, 15f);

            Assert.Equal(25, custom.coin_award);
            Assert.Equal(37 + 75, User.coin);
            Assert.Equal("37", UIManager.GetUIComponent<VictoryView_UGUI>().textRewardCount.text);
        }

        /// <summary>
        /// Level 100016 is won by its first move with 4 moves left: each becomes a bomb on a gem,
        /// the bombs go off and score before the victory screen shows the total.
        /// </summary>
        [Fact]
        public void MovesLeftAtTheWinBecomeBombsThatScore()
        {
            GameMediator_UGUI game = StartLevel(100016);

            Drag(game, 14, 7);
            Assert.Equal(PhaseType.Winning, game.gamePhases.currentType);
            int scoreAtWin = game.score.amount;
            Run(game, () => UIManager.GetUIComponent<VictoryView_UGUI>(false) != null);

            PhaseType[] lastHurrah =
            {
                PhaseType.Winning, PhaseType.LastHurrahRenderItemPlacing, PhaseType.LastHurrahHandleItems,
                PhaseType.LastHurrahScoring, PhaseType.LastHurrahRenderFireworks, PhaseType.LastHurrahCleanUp,
                PhaseType.LastRenderRefilling, PhaseType.Winning
            };
            Assert.Equal(lastHurrah, Phases);
            Assert.True(game.score.amount > scoreAtWin);
            Assert.Equal(game.score.amount.ToString("N0", System.Globalization.CultureInfo.InvariantCulture), UIManager.GetUIComponent<VictoryView_UGUI>().textGameScore.text);
        }

        /// <summary>
        /// Level 100017 has one move: after it the continue screen offers 5 more moves and shows
        /// what the goal still lacks. The first offer of a level is free, even with no gems; the
        /// next asks 10, and with fewer gems the not-enough notice opens and no moves are added;
        /// with the gems it takes 10, and the one after asks 15. Giving up then shows the defeat
        /// screen.
        /// </summary>
        [Fact]
        public void RunningOutOfMovesSellsMovesForGemsUntilThePlayerGivesUp()
        {
            GameMediator_UGUI game = StartLevel(100017);
            Drag(game, 14, 7);
            Assert.Equal(PhaseType.Losing, game.gamePhases.currentType);
            ContinueView_UGUI offer = UIManager.GetUIComponent<ContinueView_UGUI>(false);
            Assert.Equal("+5", offer.textPerBuyStepCount.text);
            Assert.Equal("Free", offer.textPerBuyStepDiamondCost.text);
            Assert.Contains("Value: " + (1000000 - game.score.amount), Screen());
            Assert.Equal(0, User.currency);

            GameSession.Click("ContinueView_UGUI.OnClickContinue");
            GameSession.WaitFor(() => UIManager.GetUIComponent<ContinueView_UGUI>(false) == null, 5f);
            Assert.Equal(PhaseType.ReceivingInput, game.gamePhases.currentType);
            Assert.Equal(0, game.round.moves);
            Assert.Equal(5, game.round.maxMoves);
            Assert.Equal(0, User.currency);

            PlayBestMoves(game, 5);
            Assert.Equal(PhaseType.Losing, game.gamePhases.currentType);
            Assert.Equal("10", UIManager.GetUIComponent<ContinueView_UGUI>(false).textPerBuyStepDiamondCost.text);
            GameSession.Click("ContinueView_UGUI.OnClickContinue");
            Host.Wait(3f);
            Assert.NotNull(UIManager.GetUIComponent<NotEnoughView_UGUI>(false));
            Assert.Equal(PhaseType.Losing, game.gamePhases.currentType);
            Assert.Equal(game.round.maxMoves, game.round.moves);

            GameSession.Click("NotEnoughView_UGUI.OnClickClose");
            User.HandleCurrency(12);
            GameSession.Click("ContinueView_UGUI.OnClickContinue");
            GameSession.WaitFor(() => UIManager.GetUIComponent<ContinueView_UGUI>(false) == null, 5f);
            Assert.Equal(2, User.currency);
            Assert.Equal(5, game.round.maxMoves - game.round.moves);

            PlayBestMoves(game, 5);
            Assert.Equal("15", UIManager.GetUIComponent<ContinueView_UGUI>(false).textPerBuyStepDiamondCost.text);
            GameSession.Click("ContinueView_UGUI.OnClickGiveUp");
            Host.Wait(2f);
            Assert.Null(UIManager.GetUIComponent<ContinueView_UGUI>(false));
            Assert.Equal("Level 100017", UIManager.GetUIComponent<DefeatView_UGUI>(false).levelTx.text);
            Assert.Empty(Logged);
        }

        /// <summary>
        /// Retry on the defeat screen leaves the level and opens its pop-up again; the level starts
        /// afresh, and the gems of the new board show their sprites although the board views come
        /// back from the pool the first level filled.
        /// </summary>
        [Fact]
        public void RetryStartsTheSameLevelAfreshWithEveryGemShown()
        {
            GameMediator_UGUI game = StartLevel(100017);
            ColorId[] colors = Colors(game);
            Drag(game, 14, 7);
            GameSession.Click("ContinueView_UGUI.OnClickGiveUp");
            Host.Wait(2f);
            int energy = User.energy;

            GameSession.Click("DefeatView_UGUI.OnClickRetry");
            Host.Wait(2f);
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Assert.Contains("levelTx: Level 100017", Screen());
            game = EnterLevel();
            Host.Wait(1f);

            Assert.Equal(energy - 1, User.energy);
            Assert.Equal(0, game.round.moves);
            Assert.Equal(1, game.round.maxMoves);
            Assert.Equal(0, game.score.amount);
            Assert.Equal(colors, Colors(game));
            foreach (int index in game.board.allIndices)
            {
                Entity item = ItemAt(game, index);
                if (item.HasComponent(CId.Normal_Gem))
                {
                    Component view = (Component)item.GetComponent<ViewComponent>(CId.ViewComponent).view;
                    Assert.Contains(view.GetComponentsInChildren<SpriteRenderer>(), r => r.sprite != null);
                }
            }
            Assert.Empty(Logged);
        }

        static ColorId[] Colors(GameMediator_UGUI game)
        {
            ColorId[] colors = new ColorId[game.board.allIndices.Count];
            foreach (int index in game.board.allIndices)
            {
                colors[index] = ColorAt(game, index);
            }
            return colors;
        }

        /// <summary>
        /// Pausing while a move plays out holds the board in the pause phase; going on resumes the
        /// phase the move was in, and the move ends as it would have.
        /// </summary>
        [Fact]
        public void PauseInTheMiddleOfAMoveHoldsItAndGoingOnFinishesIt()
        {
            GameMediator_UGUI game = StartLevel(100001);
            Commands.Drag(14, 7, new StringWriter());
            GameSession.Click("GameSkillView_UGUI.GamePause");
            Host.Wait(2f);
            Assert.Equal(PhaseType.Pausing, game.gamePhases.currentType);
            Assert.Equal(0, game.score.amount);
            Assert.NotNull(UIManager.GetUIComponent<GamePauseView_UGUI>(false));

            GameSession.Click("GamePauseView_UGUI.GoOnGame");
            Run(game, () => game.gamePhases.currentType == PhaseType.ReceivingInput && game.boardView.acceptingInput);

            Assert.Contains(PhaseType.HandleItems, Phases);
            Assert.Null(UIManager.GetUIComponent<GamePauseView_UGUI>(false));
            Assert.Equal(1, game.round.moves);
            Assert.Equal(4 * 4 * ModelInstance.Instance.settings.scoreComboItem, game.score.amount);
        }

        /// <summary>
        /// Quitting from the pause menu before any move goes straight to the map and gives the
        /// level's energy back; after a move it is a defeat, whose screen leads to the map, and the
        /// energy stays spent.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QuittingFromThePauseMenuLeavesTheLevel(bool afterAMove)
        {
            GameMediator_UGUI game = StartLevel(100001);
            int energy = User.energy;
            if (afterAMove)
            {
                Drag(game, 14, 7);
            }

            GameSession.Click("GameSkillView_UGUI.GamePause");
            Host.Wait(1f);
            GameSession.Click("GamePauseView_UGUI.QuiteGame");
            Host.Wait(2f);
            if (afterAMove)
            {
                GameSession.Click("DefeatView_UGUI.OnClickClose");
                Host.Wait(2f);
            }

            Assert.NotNull(UIManager.GetUIComponent<MapScreenView_UGUI>(false));
            Assert.Null(UIManager.GetUIComponent<GameHudView_UGUI>(false));
            Assert.Null(GameObject.FindGameObjectWithTag("Game"));
            Assert.Equal(afterAMove ? energy : energy + 1, User.energy);
            Assert.Empty(Logged);
        }

        /// <summary>
        /// A configured reward of a prop or of an avatar, as a mail or an achievement hands it
        /// over, reaches the player's items and avatars.
        /// </summary>
        [Fact]
        public void ARewardOfAPropOrAnAvatarReachesThePlayer()
        {
            Boot();
            GameSession.Click("IntroView_UGUI.OnClickStart");
            Host.Wait(1f);
            int props = User.GetItemNum(1);
            Assert.False(User.HasGotAvatar(3));

            EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.RewardHandleArg { rewardInfo = RewardConfig.GetRewardInfoByID(4) });
            EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.RewardHandleArg { rewardInfo = RewardConfig.GetRewardInfoByID(7) });

            Assert.Equal(props + 1, User.GetItemNum(1));
            Assert.True(User.HasGotAvatar(3));
        }
    }
}
