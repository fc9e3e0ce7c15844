/*
 * Tests that boot the program through the host and drive its UI as a player would: each clicks a
 * view's handler by name, waits in host time, then reads views from UIManager and the player from
 * ModelInstance. Most start with Capture(Errors), Boot and ToHomeMap from GameSession, and all end
 * by checking that Logged joins to an empty string. The last test calls Restart(true) to boot a
 * second time on the same data.
 */
using Alsanor.Hex4;
using calmefen;
using Hex4Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    /// <summary>
    /// The program's start: title, terms and movie for a new player, the home map, the language
    /// choice, a level node and a second start on the same data.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void BootFromTheFirstSceneReachesTheHomeMapWithTheShippedDefaultUser()
        {
            Capture(Errors);
            Boot();
            IntroView_UGUI intro = UIManager.GetUIComponent<IntroView_UGUI>();
            Assert.True(intro.buttonStart.activeSelf);

            // Intro, terms and movie are clicked in this order, each after a wait long enough for
            // the view to open; the 3 s after the movie lets the home map load.
            GameSession.Click("IntroView_UGUI.OnClickStart");
            Host.Wait(1f);
            Assert.NotNull(UIManager.GetUIComponent<GameTermsView_UGUI>());
            GameSession.Click("GameTermsView_UGUI.OnClickOk");
            Host.Wait(1f);
            Assert.NotNull(UIManager.GetUIComponent<ShowOpeningMovie_UGUI>());
            GameSession.Click("ShowOpeningMovie_UGUI.CloseOP");
            Host.Wait(3f);

            Assert.Null(UIManager.GetUIComponent<IntroView_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<MapScreenView_UGUI>());
            MapScreenTopView_UGUI top = UIManager.GetUIComponent<MapScreenTopView_UGUI>();
            IUser user = ModelInstance.Instance.user;
            // A new player has 5 energy, and the top bar shows it, coins and jewels as plain text.
            Assert.Equal(5, user.energy);
            Assert.Equal("5", top.powerTx.text);
            Assert.Equal("0", top.coinTx.text);
            Assert.Equal("0", top.jwelTx.text);
            Assert.False(user.isShowTerms);
            // The next level to play is marked on its node; a new player below the login bonus
            // level gets no pop-up.
            Assert.True(LevelNode(1).transform.Find("hungBt").gameObject.activeSelf);
            Assert.False(LevelNode(2).transform.Find("hungBt").gameObject.activeSelf);
            Assert.Null(UIManager.GetUIComponent<ContinousLoginBonusView_UGUI>());
            // InitApp handed the gem products to the store, which took them.
            Assert.NotEmpty(Prineza.IAPService.Instance.GetAllLocalProductData());
            // Comparing the joined text to "" rather than counting entries puts any logged lines
            // into the failure message.
            Assert.Equal("", string.Join("\n", Logged));
        }

        [Fact]
        public void ChoosingALanguageChangesTheShownTexts()
        {
            Capture(Errors);
            Boot();
            ToHomeMap();
            OpenOptions();
            GameSession.Click("OptionView_UGUI.OnClickLanguage");
            Host.Wait(1f);
            Language_UGUI picker = UIManager.GetUIComponent<Language_UGUI>();
            Text option = UIManager.GetUIComponent<OptionView_UGUI>().textLocalizationBindAccount.GetComponent<Text>();
            Text theme = UIManager.GetUIComponent<MapScreenView_UGUI>().themeName;
            Assert.Equal("Link with Google Play", option.text);
            Assert.Equal("Sweet Town", theme.text);
            // The picker offers exactly two languages.
            Assert.Equal(2, picker.listView.Count);

            // The second argument picks the "Japanese" entry; option and theme were fetched before
            // this click, so the same Text objects must now show Japanese.
            GameSession.Click("Language_UGUI.OnClickLanguage", "Japanese");
            Host.Wait(1f);

            Assert.Null(UIManager.GetUIComponent<Language_UGUI>());
            Assert.Equal("Google Playと連携", option.text);
            Assert.Equal("スイートタウン", theme.text);
            // The choice is kept in PlayerPrefs under "language".
            Assert.Equal("Japanese", PlayerPrefs.GetString("language"));
            Assert.Equal("", string.Join("\n", Logged));
        }

        [Fact]
        public void LevelOneNodeOpensThePreLevelPopupWhileLevelTwoIsLocked()
        {
            Capture(Errors);
            Boot();
            ToHomeMap();

            // Level 2 is tried first: a locked node's click must open no pop-up.
            LevelNode(2).ClickEvent();
            Host.Wait(1f);
            Assert.Null(UIManager.GetUIComponent<MapLevelStartView_UGUI>());

            LevelNode(1).ClickEvent();
            Host.Wait(1f);
            MapLevelStartView_UGUI popup = UIManager.GetUIComponent<MapLevelStartView_UGUI>();
            Assert.NotNull(popup);
            // The service's index for level 1 is 1.
            Assert.Equal(1, ModelInstance.Instance.levelListService.currentLevelIndex);
            Assert.Equal("Level 1", popup.levelTx.text);
            Assert.Equal("", string.Join("\n", Logged));
        }

        /// <summary>
        /// Confirming the start again while the heart flies to the start button takes one energy.
        /// </summary>
        [Fact]
        public void ConfirmingAgainDuringTheHeartFlightTakesTheEnergyOnce()
        {
            Capture(Errors);
            Boot();
            ToHomeMap();
            LevelNode(1).ClickEvent();
            Host.Wait(1f);
            IUser user = ModelInstance.Instance.user;
            int energy = user.energy;

            // The input lock ends after 1.4 s, the heart's flight into the start button after
            // about 2 s.
            GameSession.Click("MapLevelStartView_UGUI.EnterLevelConfirm");
            // 1.5 s is past the 1.4 s input lock but before the heart lands, so the second confirm
            // arrives mid-flight; the 3 s wait lets the flight and the entry finish.
            Host.Wait(1.5f);
            GameSession.Click("MapLevelStartView_UGUI.EnterLevelConfirm");
            Host.Wait(3f);

            // Two confirms, yet energy drops by one.
            Assert.Equal(energy - 1, user.energy);
            Assert.Equal("", string.Join("\n", Logged));
        }

        [Fact]
        public void ASecondStartFindsThePlayerSavedByTheFirst()
        {
            Capture(Errors);
            Boot();
            ToHomeMap();
            string name = ModelInstance.Instance.user.userName;

            // The same data folder, as a second run of the program.
            Restart(true);
            // On a second run the start click alone must reach the map within 2 s, with no terms
            // or movie.
            GameSession.Click("IntroView_UGUI.OnClickStart");
            Host.Wait(2f);

            Assert.Null(UIManager.GetUIComponent<GameTermsView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<ShowOpeningMovie_UGUI>());
            Assert.NotNull(UIManager.GetUIComponent<MapScreenView_UGUI>());
            // Both values must come from the saved player: isFirstVisit is false and the name
            // matches the one from the first boot.
            Assert.False(ModelInstance.Instance.user.isFirstVisit);
            Assert.Equal(name, ModelInstance.Instance.user.userName);
            Assert.Equal("", string.Join("\n", Logged));
        }
    }
}
