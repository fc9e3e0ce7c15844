using System.IO;
using Alsanor.Hex4;
using calmefen;
using Hex4Example;
using UnityEngine;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    /// <summary>
    /// Event maps, serial levels and treasure boxes, played from the maps. The event levels
    /// 10001-10003 and the treasure stages 3001-3003 have fixed colours and one move: dragging
    /// cell 14 to 7 wins them.
    /// </summary>
    public class EventTests
    {
        static IUser User
        {
            get { return ModelInstance.Instance.user; }
        }

        /// <summary>
        /// Starts the level its pre-level pop-up shows and wins it with its one move; returns when
        /// the view T, which the win opens, is up.
        /// </summary>
        T PlayAndWin<T>(int level) where T : Component
        {
            Assert.Equal(level, ModelInstance.Instance.levelListService.currentLevelIndex);
            EnterLevel();
            StringWriter output = new StringWriter();
            Commands.Drag(14, 7, output);
            Assert.Equal("", output.ToString());
            GameSession.WaitFor(() => UIManager.GetUIComponent<T>(false) != null, 30f);
            Host.Wait(1f);
            Assert.Empty(Logged);
            return UIManager.GetUIComponent<T>();
        }

        /// <summary>
        /// The home map's entry opens event map 1 of the server's activity; its level 10001 is won
        /// and saved under that event, and leaving the victory returns to the event map.
        /// </summary>
        [Fact]
        public void EventMapOpensAndAnEventLevelsResultIsSaved()
        {
            BootToHomeMap();
            Capture(Exceptions);
            Assert.True(UIManager.GetUIComponent<MapScreenView_UGUI>().eventMapEnter_1.activeSelf);
            GameSession.Click("MapScreenView_UGUI.OnClickEventMap_1");
            Host.Wait(2f);
            Assert.NotNull(UIManager.GetUIComponent<EventMapScreenView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<MapScreenView_UGUI>(false));

            GameSession.Click("LevelItemEvent.ClickEvent");
            Host.Wait(1f);
            PlayAndWin<VictoryView_UGUI>(10001);

            Assert.Equal(320, User.GetLevelData(10001).score);
            Assert.Equal(1, User.GetLevelData(10001).star);
            Assert.Equal(new[] { 10001 }, User.GetEventLevelsData(1).ConvertAll(l => l.levelNum));
            // The level's event reward (event_reward_config) is paid and waits to pop up.
            Assert.Contains(1, User.newGetEventRewardIds);

            GameSession.Click("VictoryView_UGUI.OnClickClose");
            Host.Wait(3f);
            Assert.NotNull(UIManager.GetUIComponent<EventMapScreenView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<GameHudView_UGUI>());
            Assert.Empty(Logged);
        }

        /// <summary>
        /// The series node under level 10001 opens once that level is won; each won stage
        /// advances the series, the next stage follows from the completion view, and the last one
        /// mails the series' reward.
        /// </summary>
        /// <summary>
        /// Opens event map 1, where the series node is locked until level 10001 is won; wins it
        /// and starts the series from its node.
        /// </summary>
        void StartSeries()
        {
            BootToHomeMap();
            Capture(Exceptions);
            GameSession.Click("MapScreenView_UGUI.OnClickEventMap_1");
            Host.Wait(2f);
            GameSession.Click("SerialLevelView.OnClickItem");
            Host.Wait(1f);
            Assert.Null(UIManager.GetUIComponent<SerialLevelPreStartView_UGUI>());

            GameSession.Click("LevelItemEvent.ClickEvent");
            Host.Wait(1f);
            PlayAndWin<VictoryView_UGUI>(10001);
            GameSession.Click("VictoryView_UGUI.OnClickClose");
            Host.Wait(3f);
            GameSession.Click("SerialLevelView.OnClickItem");
            Host.Wait(1f);
            Assert.Equal("Series 1", UIManager.GetUIComponent<SerialLevelPreStartView_UGUI>().textTitle.text);
            GameSession.Click("SerialLevelPreStartView_UGUI.OnClickStart");
            Host.Wait(1f);
        }

        [Fact]
        public void SerialLevelAdvancesItsProgressAndTheLastStageMailsItsReward()
        {
            StartSeries();
            SerialLevelCompleted_UGUI completed = PlayAndWin<SerialLevelCompleted_UGUI>(10002);
            Assert.Equal(1, User.serialProgress[1]);
            Assert.Equal("Ready", completed.textContent.text);
            Assert.Empty(User.serialLevelRewards);

            GameSession.Click("SerialLevelCompleted_UGUI.OnClickStart");
            Host.Wait(2f);
            completed = PlayAndWin<SerialLevelCompleted_UGUI>(10003);
            Assert.Equal("Reward received", completed.textContent.text);
            Assert.Equal(new[] { "serial_reward_1" }, User.serialLevelRewards);
            Assert.Contains(User.localMail, m => m.StartsWith("serial_reward_1&"));
            // Past the last stage the series starts again.
            Assert.Equal(0, User.serialProgress[1]);

            GameSession.Click("SerialLevelCompleted_UGUI.OnClickStart");
            Host.Wait(2f);
            Assert.NotNull(UIManager.GetUIComponent<EventMapScreenView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<MapLevelStartView_UGUI>());
            Assert.Empty(Logged);
        }

        /// <summary>
        /// Quitting a stage of a series from the pause view asks first; confirmed, the series
        /// starts again and the player is back on the event map.
        /// </summary>
        [Fact]
        public void QuittingASerialStageRestartsTheSeriesAndReturnsToTheEventMap()
        {
            StartSeries();
            PlayAndWin<SerialLevelCompleted_UGUI>(10002);
            GameSession.Click("SerialLevelCompleted_UGUI.OnClickStart");
            Host.Wait(2f);
            EnterLevel();

            GameSession.Click("GameSkillView_UGUI.GamePause");
            Host.Wait(1f);
            GameSession.Click("GamePauseView_UGUI.QuiteGame");
            Host.Wait(1f);
            Assert.Equal(1, User.serialProgress[1]);
            GameSession.Click("PopupMessageView_UGUI.OnClickConfirmOK");
            Host.Wait(3f);

            Assert.Equal(0, User.serialProgress[1]);
            Assert.NotNull(UIManager.GetUIComponent<EventMapScreenView_UGUI>(false));
            Assert.Null(UIManager.GetUIComponent<GameHudView_UGUI>());
            GameSession.Click("SerialLevelView.OnClickItem");
            Host.Wait(1f);
            GameSession.Click("SerialLevelPreStartView_UGUI.OnClickStart");
            Host.Wait(1f);
            Assert.Equal(10002, ModelInstance.Instance.levelListService.currentLevelIndex);
            Assert.Empty(Logged);
        }

        /// <summary>
        /// The treasure box in the slot of level 3 leads through its three stages; the last won
        /// stage hands out the treasure's avatar and mail, and the box then shows it is opened.
        /// </summary>
        [Fact]
        public void TreasureLevelsFinishedPayOut()
        {
            BootToHomeMap(() =>
            {
                for (int level = 1; level <= 3; level++)
                {
                    User.SetLevelData(level, new LevelData(level, 6000, 3));
                }
            });
            Capture(Exceptions);
            GameSession.Click("MissionMapItem.OnClickItem");
            Host.Wait(1f);
            Assert.Equal("Ready", UIManager.GetUIComponent<TreasureBoxPreStartView_UGUI>().textContent.text);
            GameSession.Click("TreasureBoxPreStartView_UGUI.OnClickStart");
            Host.Wait(1f);

            foreach (int stage in new[] { 3001, 3002 })
            {
                TreasureBoxLevelCompleted_UGUI stageCleared = PlayAndWin<TreasureBoxLevelCompleted_UGUI>(stage);
                Assert.Equal("Next stage", stageCleared.textStart.text);
                GameSession.Click("TreasureBoxLevelCompleted_UGUI.OnClickStart");
                Host.Wait(2f);
            }
            Assert.False(User.HasGotAvatar(3));

            TreasureBoxLevelCompleted_UGUI completed = PlayAndWin<TreasureBoxLevelCompleted_UGUI>(3003);
            Assert.Equal("3 cleared", completed.textContent.text);
            Assert.True(User.HasGotAvatar(3));
            Assert.Contains(User.localMail, m => m.StartsWith("treasure_reward_1&"));

            GameSession.Click("TreasureBoxLevelCompleted_UGUI.OnClickStart");
            Host.Wait(2f);
            Assert.Equal("Treasure", UIManager.GetUIComponent<TreasureBoxPreStartView_UGUI>().textContent.text);
            Assert.NotNull(UIManager.GetUIComponent<MapScreenView_UGUI>());
            Assert.Empty(Logged);
        }
    }
}
