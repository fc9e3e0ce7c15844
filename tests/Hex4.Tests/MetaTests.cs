using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Alsanor.Hex4;
using calmefen;
using Hex4Example;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    /// <summary>
    /// Achievements, mail, login bonus, avatars, story and treasure levels, driven from the home map.
    /// </summary>
    public class MetaTests
    {
        static IUser User
        {
            get { return ModelInstance.Instance.user; }
        }

        /// <summary>
        /// Boots, then goes from the title to the home map; beforeStart runs on the title screen,
        /// where the saved player has been loaded.
        /// </summary>
        static void StartGame(Action beforeStart = null)
        {
            ReloadDomain();
            GameSession.Boot();
            // The title offers the start button once this boot's first sync has shown home.
            GameSession.WaitFor(() => UIManager.GetUIComponent<IntroView_UGUI>().buttonStart.activeSelf, 10f);
            if (beforeStart != null)
            {
                beforeStart();
            }
            GameSession.Click("IntroView_UGUI.OnClickStart");
            Host.Wait(0.5f);
            if (UIManager.GetUIComponent<GameTermsView_UGUI>() != null)
            {
                GameSession.Click("GameTermsView_UGUI.OnClickOk");
                Host.Wait(1.5f);
            }
            if (UIManager.GetUIComponent<ShowOpeningMovie_UGUI>() != null)
            {
                GameSession.Click("ShowOpeningMovie_UGUI.CloseOP");
            }
            GameSession.WaitFor(() => UIManager.GetUIComponent<MapScreenView_UGUI>() != null, 5f);
            Host.Wait(3f);
        }

        /// <summary>
        /// What Unity's domain reload does between two plays: the statics the app fills while it
        /// runs start empty again (event listeners of the last boot's mediators, the task checks,
        /// the model holder).
        /// </summary>
        static void ReloadDomain()
        {
            BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic;
            ((IDictionary)typeof(calmefen.Base.EventManager).GetField("_mapListeners", statics).GetValue(null)).Clear();
            ((IDictionary)typeof(TaskMediator_UGUI).GetField("funcDic", statics).GetValue(null)).Clear();
            typeof(ModelInstance).GetField("_instance", statics).SetValue(null, null);
        }

        /// <summary>
        /// The player has cleared the first levels, which unlocks avatars, story and login bonus.
        /// </summary>
        static void ClearLevels(int count)
        {
            for (int level = 1; level <= count; level++)
            {
                User.SetLevelData(level, new LevelData(level, 1000, 3));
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
            StartGame();
            GameSession.Click("MapScreenView_UGUI.OnClickAchievement");
            Host.Wait(0.5f);
            // Logging in on the first day completes "log in 1 day"; the limited-time one stays on
            // top.
            int index = Items<AchievementViewItem_UGUI>().FindIndex(i => i.achievementData.id == 4);
            Assert.True(Items<AchievementViewItem_UGUI>()[index].finishBtnObj.activeSelf);

            GameSession.Click("AchievementViewItem_UGUI[" + index + "].OnClickGet");
            Host.Wait(0.5f);

            Assert.Equal(100, User.coin);
            Assert.True(User.achievementDatas[4].isClear);
            Assert.True(UIManager.GetUIComponent<AchievementView_UGUI>().GetRewardPanel.activeSelf);
            Assert.DoesNotContain(Items<AchievementViewItem_UGUI>(), i => i.achievementData.id == 4);
        }

        [Fact]
        public void ReceivingAMailGrantsItsRewardAndRemovesIt()
        {
            StartGame();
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
        }
    }
}
