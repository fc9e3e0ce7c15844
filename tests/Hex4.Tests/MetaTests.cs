using System;
using System.Collections.Generic;
using Alsanor.Hex4;
using calmefen;
using Hex4Example;
using UnityEngine;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    /// <summary>
    /// Achievements, mail, login bonus, avatars, story, album and treasure boxes, driven from the
    /// home map.
    /// </summary>
    public class MetaTests
    {
        static IUser User
        {
            get { return ModelInstance.Instance.user; }
        }

        /// <summary>
        /// The player has won the first levels, which unlocks avatars, story, album and login
        /// bonus, and their picture books, as a win does.
        /// </summary>
        static void ClearLevels(int count)
        {
            for (int level = 1; level <= count; level++)
            {
                User.SetLevelData(level, new LevelData(level, 6000, 3));
                PictureBookConfig.CheckFirstUnlockPictureBookByLevelID(level);
            }
        }

        static List<T> Items<T>() where T : Component
        {
            List<T> items = new List<T>();
            foreach (GameObject go in Engine.GetAllObjects())
            {
                T item = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (item != null)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        [Fact]
        public void ClaimingACompletedAchievementPaysItsReward()
        {
            BootToHomeMap();
            GameSession.Click("MapScreenView_UGUI.OnClickAchievement");
            Host.Wait(0.5f);
            // Logging in on the first day completes "log in 1 day"; the limited-time one stays on
            // top.
            int index = Items<AchievementViewItem_UGUI>().FindIndex(i => i.achievementData.id == 4);
            Assert.True(Items<AchievementViewItem_UGUI>()[index].finishBtnObj.activeSelf);

            GameSession.Click("AchievementViewItem_UGUI#" + (index + 1) + ".OnClickGet");
            Host.Wait(0.5f);

            Assert.Equal(100, User.coin);
            Assert.True(User.achievementDatas[4].isClear);
            Assert.True(UIManager.GetUIComponent<AchievementView_UGUI>().GetRewardPanel.activeSelf);
            Assert.DoesNotContain(Items<AchievementViewItem_UGUI>(), i => i.achievementData.id == 4);
        }

        [Fact]
        public void ReceivingAMailGrantsItsRewardAndRemovesIt()
        {
            BootToHomeMap();
            GameSession.Click("MapScreenView_UGUI.OnClickMailBt");
            Host.Wait(0.5f);
            // The new-user gift is a local mail in the system tab.
            MailItem_UGUI mail = Items<MailItem_UGUI>()[0];
            Assert.StartsWith("new_user_gift&", mail.mailData.mid);

            GameSession.Click("MailItem_UGUI.OnClickReceiveReward");
            Host.Wait(0.5f);

            Assert.Equal(10, User.currency);
            Assert.Empty(User.localMail);
            Assert.Empty(Items<MailItem_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<PopupMessageView_UGUI>());

            // The gift is claimed once: a new start does not hand it out again.
            Restart(true);
            ToHomeMap();
            Assert.Empty(User.localMail);
            Assert.Equal(10, User.currency);
        }

        [Fact]
        public void ARewardMailTheServerHoldsIsListedAndClaimed()
        {
            // The server holds a reward mail for this account; its local_mid names the local mail
            // (5 gems) it is built from.
            Setup();
            System.IO.File.WriteAllText(System.IO.Path.Combine(GameSession.DataPath, "pitaya_server.json"), "{\"players\":{\"100000001\":{\"user_id\":\"100000001\","
                + "\"mails\":[{\"mid\":\"1\",\"type\":\"reward\",\"sender\":\"0\",\"time\":1900000000,\"local_mid\":\"login_bonus_gem&1900000000&5\"}]}}}");
            System.IO.File.WriteAllText(System.IO.Path.Combine(GameSession.DataPath, "pitayaUserIDData"), "{\"user_id\":\"100000001\"}");
            Host.Start();
            WaitForTitle();
            ToHomeMap();
            GameSession.Click("MapScreenView_UGUI.OnClickMailBt");
            Host.Wait(0.5f);
            Assert.Equal("1", Items<MailItem_UGUI>()[0].mailData.mid);

            GameSession.Click("MailItem_UGUI.OnClickReceiveReward");
            Host.Wait(0.5f);

            Assert.Equal(5, User.currency);
            Assert.DoesNotContain(Items<MailItem_UGUI>(), i => i.mailData.mid == "1");

            // Claimed once: the server no longer holds it.
            Restart(true);
            ToHomeMap();
            GameSession.Click("MapScreenView_UGUI.OnClickMailBt");
            Host.Wait(0.5f);
            Assert.DoesNotContain(Items<MailItem_UGUI>(), i => i.mailData.mid == "1");
            Assert.Equal(5, User.currency);
        }
    
        [Fact]
        public void LoginBonusesPopUpOnceADayAndPayAsMails()
        {
            // The first login is a new day: the daily bonus stamps day 1, then the 7-day bonus
            // checks in on day 1. Both pay as local mails.
            BootToHomeMap(() => ClearLevels(1));
            Assert.NotNull(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            Assert.Equal(1, User.currentLoginBonuses[1]);
            GameSession.Click("LoginBonusView_UGUI.ClickCloseBt");
            Host.Wait(1f);
            Assert.Null(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<ContinousLoginBonusView_UGUI>());
            Assert.Contains(User.localMail, m => m.StartsWith("login_bonus_coin&"));
            Assert.Contains(User.localMail, m => m.StartsWith("continous_login_coin&"));
            Assert.Equal(1, User.checkInCount);

            // The same day again: nothing pops up.
            Restart(true);
            ToHomeMap();
            Assert.Null(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<ContinousLoginBonusView_UGUI>());
            Assert.Equal(1, User.currentLoginBonuses[1]);

            // The last login was yesterday, on the device and on the server: day 2 of both.
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            string server = System.IO.Path.Combine(GameSession.DataPath, "pitaya_server.json");
            System.IO.File.WriteAllText(server, System.Text.RegularExpressions.Regex.Replace(System.IO.File.ReadAllText(server),
                "\"check_in_day\": \"[0-9-]+\"", "\"check_in_day\": \"" + yesterday + "\""));
            Restart(true);
            ToHomeMap(() => User.upLoginDay = yesterday);
            Assert.NotNull(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            Assert.Equal(2, User.currentLoginBonuses[1]);
            Assert.Contains(User.localMail, m => m.StartsWith("login_bonus_heart&"));
            GameSession.Click("LoginBonusView_UGUI.ClickCloseBt");
            Host.Wait(1f);
            Assert.NotNull(UIManager.GetUIComponent<ContinousLoginBonusView_UGUI>());
            Assert.Equal(2, User.checkInCount);
        }
    
        [Fact]
        public void ReceivingAllMailsGrantsEveryRewardAfterConfirming()
        {
            // New-user gift (10 gems), daily bonus (100 coins), 7-day bonus (100 coins).
            BootToHomeMap(() => ClearLevels(1));
            GameSession.Click("LoginBonusView_UGUI.ClickCloseBt");
            Host.Wait(1f);
            GameSession.Click("ContinousLoginBonusView_UGUI.OnClickClose");
            Host.Wait(1f);
            GameSession.Click("MapScreenView_UGUI.OnClickMailBt");
            Host.Wait(0.5f);
            Assert.Equal(3, Items<MailItem_UGUI>().Count);

            GameSession.Click("MailView_UGUI.OnClickOneKeyReceiveAllMailsReward");
            Host.Wait(0.5f);
            Assert.Equal(3, User.localMail.Count);
            GameSession.Click("PopupMessageView_UGUI.OnClickConfirmOK");
            Host.Wait(0.5f);

            Assert.Empty(User.localMail);
            Assert.Empty(Items<MailItem_UGUI>());
            Assert.Equal(10, User.currency);
            Assert.Equal(200, User.coin);
        }
    
        /// <summary>
        /// Over the mail cap the oldest mails go and the newest stay.
        /// </summary>
        [Fact]
        public void OverTheMailCapTheOldestMailsGo()
        {
            BootToHomeMap();
            User.localMail.Clear();
            for (int i = 1; i <= 100; i++)
            {
                User.localMail.Add("new_user_gift&" + (1000000 + i) + "&1&&");
            }
            EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.RefreshMailsDataArg());
            Host.Wait(1f);
            List<MailData> mails = ModelInstance.Instance.pitayaService.mailDatas;
            Assert.Equal(GlobalConstants.MAX_SYSTEM_MAIL_COUNT, mails.Count);
            Assert.Equal("new_user_gift&1000100&1&&", mails[0].mid);
            Assert.DoesNotContain(mails, m => m.mid == "new_user_gift&1000001&1&&");
        }
    
        [Fact]
        public void ChoosingAnotherOwnedAvatarMakesItCurrent()
        {
            BootToHomeMap(() => ClearLevels(1));
            GameSession.Click("MapScreenView_UGUI.OnClickAvatarBt");
            Host.Wait(1f);
            // Kiki and Lala are owned from the start, Sakura is not.
            List<AvatarItemView_UGUI> items = Items<AvatarItemView_UGUI>();
            Assert.Equal(new[] { 1, 2, 3 }, items.ConvertAll(i => i.avatarInfo.id));
            Assert.Equal(1, User.GetCurrentAvatar());

            GameSession.Click("AvatarItemView_UGUI#2.OnClick");
            Assert.Equal(2, User.GetCurrentAvatar());
            AvatarView_UGUI view = UIManager.GetUIComponent<AvatarView_UGUI>();
            Assert.Equal("Lala", view.textSelectAvatarName.text);

            GameSession.Click("AvatarItemView_UGUI#3.OnClick");
            Assert.Equal(2, User.GetCurrentAvatar());
            Assert.True(view.panelNotGotAvatar.activeSelf);

            // Leaving the view saves the choice.
            GameSession.Click("AvatarView_UGUI.OnClickClose");
            Host.Wait(1f);
            Restart(true);
            ToHomeMap();
            Assert.Equal(2, User.GetCurrentAvatar());
        }
    
        [Fact]
        public void TheStoryBookOpensAndPages()
        {
            BootToHomeMap(() => ClearLevels(1));
            GameSession.Click("MapScreenView_UGUI.OnClickMenuBt");
            Host.Wait(1f);
            GameSession.Click("GameMenuView_UGUI.OnClickStoryBt");
            Host.Wait(1f);
            // Level 1 unlocked the first book of chapter 1: two pages.
            Assert.Equal("Chapter 1 Sweet Town", Items<StoryCatalogItemView_UGUI>()[0].textCatalog.text);
            GameSession.Click("StoryCatalogItemView_UGUI.OnClickCatalog");
            Host.Wait(4f);
            PictureBooksAnimation book = UIManager.GetUIComponent<StoryPopupView_UGUI>().pictureBooksAnimation;
            Assert.Equal("book_1_1", book.GetCurrentPictureBookFileName());

            // The first tap shows the whole text, the second turns the page.
            GameSession.Click("PictureBooksAnimation.OnClickToNextPage");
            GameSession.Click("PictureBooksAnimation.OnClickToNextPage");
            Host.Wait(2f);
            Assert.Equal("book_1_2", book.GetCurrentPictureBookFileName());

            GameSession.Click("StoryPopupView_UGUI.OnClickCloseButton");
            Host.Wait(4f);
            Assert.Null(UIManager.GetUIComponent<StoryPopupView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<StoryView_UGUI>());
        }
    
        /// <summary>
        /// Sharing a picture book to Facebook starts the share and closes the share view.
        /// </summary>
        [Fact]
        public void APictureBookShareToFacebookStartsAndCloses()
        {
            BootToHomeMap(() => ClearLevels(1));
            GameSession.Click("MapScreenView_UGUI.OnClickMenuBt");
            Host.Wait(1f);
            GameSession.Click("GameMenuView_UGUI.OnClickStoryBt");
            Host.Wait(1f);
            GameSession.Click("StoryCatalogItemView_UGUI.OnClickCatalog");
            Host.Wait(4f);
            GameSession.Click("StoryPopupView_UGUI.OnClickShareButton");
            Host.Wait(1f);
            Capture(Exceptions);
            GameSession.Click("GameTaskShareView_UGUI.FacebookBt");
            Host.Wait(2f);
            Assert.Null(UIManager.GetUIComponent<GameTaskShareView_UGUI>());
            Assert.Empty(Logged);
        }
    
        [Fact]
        public void TreasureBoxOpensAfterItsLevelAndPaysWhenAllStagesAreCleared()
        {
            BootToHomeMap(() => ClearLevels(2));
            // The treasure node in the slot of level 3, as a map holds it.
            GameObject slot = new GameObject("3");
            MissionMapItem node = Prefabs.Child(slot, "mission", typeof(MissionMapItem)).GetComponent<MissionMapItem>();
            node.buttonOpen = Prefabs.Child(node.gameObject, "buttonOpen", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>();
            node.lockObj = Prefabs.Child(node.gameObject, "lockObj");
            node.clearedObj = Prefabs.Child(node.gameObject, "clearedObj");
            node.RefreshLevelItem();
            Assert.True(node.lockObj.activeSelf);
            GameSession.Click("MissionMapItem.OnClickItem");
            Host.Wait(0.5f);
            Assert.Null(UIManager.GetUIComponent<TreasureBoxPreStartView_UGUI>());

            ClearLevels(3);
            node.RefreshLevelItem();
            GameSession.Click("MissionMapItem.OnClickItem");
            Host.Wait(0.5f);
            Assert.Equal("Ready", UIManager.GetUIComponent<TreasureBoxPreStartView_UGUI>().textContent.text);
            GameSession.Click("TreasureBoxPreStartView_UGUI.OnClickStart");
            Host.Wait(0.5f);
            // The first stage waits in the level start view.
            Assert.NotNull(UIManager.GetUIComponent<MapLevelStartView_UGUI>());
            Assert.Equal(3001, ModelInstance.Instance.levelListService.currentLevelIndex);

            // With the three stages won, the next start hands out the treasure's avatar and mail.
            foreach (int stage in new[] { 3001, 3002, 3003 })
            {
                User.SetLevelData(stage, new LevelData(stage, 3000, 1));
            }
            ModelInstance.Instance.saveUser.Dispatch(false);
            Host.Wait(0.5f);
            Restart(true);
            ToHomeMap();
            Assert.True(User.HasGotAvatar(3));
            Assert.Contains(User.localMail, m => m.StartsWith("treasure_reward_1&"));
        }
    
        [Fact]
        public void AWinChecksTheAlbumTasksAndShowsTheEarnedPiece()
        {
            BootToHomeMap(() => ClearLevels(2));
            ModelInstance.Instance.levelListService.currentLevelIndex = 2;
            // What the victory view raises after level 2 was won with 6000 points.
            EventManagerExtensionsClass.InvokeEvent(this, new UIEventArgs.TaskRefshArg { isWin = true });
            Host.Wait(0.5f);

            // Album 1: "score 5000" and "3 stars" are done, "pass 3 levels" has 1 of 3.
            Assert.Equal(1, User.GetTaskItemData(1).currentValue);
            Assert.False(User.GetTaskData(1).IsComplte);
            Assert.Equal(new List<int> { 2, 3 }, User.newTaskUnlocked[1]);
            Assert.NotNull(UIManager.GetUIComponent<TaskGetView_UGUI>());

            GameSession.Click("TaskGetView_UGUI.GoCheak");
            Host.Wait(1f);
            GameTaskView_UGUI album = UIManager.GetUIComponent<GameTaskView_UGUI>();
            Assert.True(album.contentDetail.activeSelf);
            Assert.Equal("2", album.completeNum.text);
            Assert.Null(UIManager.GetUIComponent<TaskGetView_UGUI>());
        }
    
        [Fact]
        public void FeaturesStayLockedUntilTheFirstLevelIsCleared()
        {
            BootToHomeMap();
            // No login bonus pops up before the first clear.
            Assert.Null(UIManager.GetUIComponent<LoginBonusView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<ContinousLoginBonusView_UGUI>());
            GameSession.Click("MapScreenView_UGUI.OnClickAvatarBt");
            Host.Wait(0.5f);
            Assert.Null(UIManager.GetUIComponent<AvatarView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<PopupMessageView_UGUI>());
        }
    }
}
