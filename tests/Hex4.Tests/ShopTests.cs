/*
 * Drives the shop, energy and ad-reward screens through the shared GameSession helpers and checks
 * the user model and the views after each step. Each test first boots to the home map and then
 * reads and changes ModelInstance.Instance.user, which the clicked views also update. Every click
 * is followed by Host.Wait so the pop-up or view it opens exists before the next click or assert
 * looks for it. PopupContent, ClosePopup and WatchAd bundle the pop-up steps that several tests
 * repeat.
 */
using System;
using Alsanor.Hex4;
using calmefen;
using Hex4Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Hex4.Tests.GameSession;

namespace Hex4.Tests
{
    public class ShopTests
    {
        [Fact]
        public void GemPricedGoodsLowerTheGemsAndRaiseWhatWasBought()
        {
            BootToHomeMap();
            IUser user = ModelInstance.Instance.user;
            // Adds exactly one coin row's price in gems, which the test expects to leave 0 after
            // the first buy, so the second buy at the end finds too few.
            user.HandleCurrency(10);
            GameSession.Click("MapScreenTopView_UGUI.BuyCoin");
            Host.Wait(1f);

            // The first coin row costs 10 gems for 1000 coins; the confirm pop-up buys it.
            GameSession.Click("CoinItem.BuyGoods");
            Host.Wait(0.5f);
            GameSession.Click("PopupMessageView_UGUI.OnClickConfirmOK");
            Host.Wait(2f);
            Assert.Equal(0, user.currency);
            Assert.Equal(1000, user.coin);
            Assert.Equal("1000", UIManager.GetUIComponent<GameShopView_UGUI>().coinNum.text);
            // The purchase history is opened only to read its coin counter and closed at once so
            // it does not cover the shop for the next click.
            Assert.Equal("1000", UIManager.OpenUI<PurchaseHistory_UGUI>().GetComponent<PurchaseHistory_UGUI>().coin_buy_count.text);
            UIManager.CloseUI<PurchaseHistory_UGUI>();

            // With no gems left, the click opens the not-enough view in place of the confirm
            // pop-up, and the coins stay at 1000.
            GameSession.Click("CoinItem.BuyGoods");
            Host.Wait(0.5f);
            Assert.NotNull(UIManager.GetUIComponent<NotEnoughView_UGUI>());
            Assert.Null(UIManager.GetUIComponent<PopupMessageView_UGUI>());
            Assert.Equal(1000, user.coin);
        }

        [Fact]
        public void MoneyPricedGoodsFailAtTheStoreAndAtReceiptValidation()
        {
            BootToHomeMap();
            IUser user = ModelInstance.Instance.user;
            GameSession.Click("MapScreenTopView_UGUI.BuyJewl");
            Host.Wait(1f);

            // The first-purchase row is on top; the second row is the first gem pack.
            GameSession.Click("GemItem#2.BuyGoods");
            Host.Wait(0.5f);
            Assert.Equal(Localization.GetText("purchase_fail"), PopupContent());
            ClosePopup();

            // A payment the store takes is still refused by the game server, and nothing is given.
            FakeStore.ApproveNextPurchaseForTest();
            GameSession.Click("GemItem#2.BuyGoods");
            Host.Wait(0.5f);
            // Only the text before the first '{' is compared, because the localized message
            // contains a placeholder that is filled in when it is shown.
            Assert.StartsWith(Localization.GetText("receipt_error").Split('{')[0], PopupContent());
            ClosePopup();
            Assert.Equal(0, user.currency);
            // A refused receipt leaves the first-purchase offer unused.
            Assert.True(user.isFirstBuy);

            // The refused transaction is finished, so the next purchase goes to the store again.
            GameSession.Click("GemItem#2.BuyGoods");
            Host.Wait(0.5f);
            Assert.Equal(Localization.GetText("purchase_fail"), PopupContent());
        }

        [Fact]
        public void EnergyRecoversOverTimeUpToTheMaximumAndNotifiesWhenFull()
        {
            // A saved player short of energy, with no recovery start time yet, gets none back for it.
            BootToHomeMap(() =>
            {
                ModelInstance.Instance.user.energy = 1;
                ModelInstance.Instance.user.upperEnergyRecoveryTime = 0;
            });
            IUser user = ModelInstance.Instance.user;
            ISettings settings = ModelInstance.Instance.settings;
            Assert.Equal(1, user.energy);
            // Recording starts here so the notification line written on pause can be found in
            // Logged.
            Capture();
            // One heart was spent just now.
            user.energy = settings.maxEnergy - 1;
            user.upperEnergyRecoveryTime = GlobalUtility.GetCurDateTimeToStamp();
            Host.Wait(1f);
            // Simulates the app going to the background while energy is short, which is when the
            // test expects the notification.
            Engine.SendMessageToAll("OnApplicationPause", true);
            Assert.Contains(Logged, line => line.StartsWith("LocalNotification 1: '" + Localization.GetText("notification_title")));
            Engine.SendMessageToAll("OnApplicationPause", false);

            // With period P and one heart short, energy is still one below the maximum at P-3
            // seconds; the extra 3 seconds cross the period, and the HUD then shows the full text.
            Host.Wait(settings.perEnergyRecoveryTime - 3);
            Assert.Equal(settings.maxEnergy - 1, user.energy);
            Host.Wait(3f);
            Assert.Equal(settings.maxEnergy, user.energy);
            MapScreenTopView_UGUI top = UIManager.GetUIComponent<MapScreenTopView_UGUI>();
            Assert.Equal(settings.maxEnergy.ToString(), top.powerTx.text);
            Assert.Equal(Localization.GetText("heart_full"), top.timeTx.text);

            // Time away counts whole periods only, and never past the maximum.
            user.energy = 1;
            // A start time 2P+5 seconds ago from energy 1 yields two whole periods, giving 3; the
            // leftover 5 seconds add nothing.
            user.upperEnergyRecoveryTime = GlobalUtility.GetCurDateTimeToStamp() - settings.perEnergyRecoveryTime * 2 - 5;
            Host.Wait(1f);
            Assert.Equal(3, user.energy);
            // Ten more periods back would add ten hearts, but the value is held at maxEnergy.
            user.upperEnergyRecoveryTime -= settings.perEnergyRecoveryTime * 10;
            Host.Wait(1f);
            Assert.Equal(settings.maxEnergy, user.energy);
        }

        [Fact]
        public void AdRewardIsGrantedOncePerViewingAndRefusedPastTheDailyCap()
        {
            BootToHomeMap();
            IUser user = ModelInstance.Instance.user;
            Localization.language = "Japanese";
            IAdConfig config = ModelInstance.Instance.adConfigDic.GetAdConfig((int)AdBtnController.AD_ID_TYPE.SHOP_HEART);
            // Earlier today all but two of the day's ads were watched.
            user.adWatchRecord["ad_watch_date_2"] = DateTime.Now.ToString("yyyyMMdd");
            // Sets the day's count to two below the cap, so the two viewings below reach
            // config.times exactly.
            user.adWatchRecord["ad_watch_count_2"] = (config.times - 2).ToString();
            user.adWatchRecord["ad_watch_last_date_2"] = "0";
            GameSession.Click("MapScreenTopView_UGUI.BuyPower");
            Host.Wait(1f);
            // "#3" is the third heart row, the one that offers an ad.
            HeartItem adRow = (HeartItem)Commands.FindComponent("HeartItem#3");
            int mails = user.localMail.Count;

            WatchAd();
            Assert.Equal(mails + 1, user.localMail.Count);
            Assert.StartsWith("ad_watch_in_shop&", user.localMail[mails]);
            // The next ad is offered only after the cool-down; the row looks again every 30 s.
            Assert.False(adRow.buyBtn.GetComponent<Button>().enabled);
            // Waits the cool-down plus 30 seconds so the row's periodic check has run once after
            // the cool-down ends.
            Host.Wait(config.interval + 30);
            Assert.True(adRow.buyBtn.GetComponent<Button>().enabled);

            WatchAd();
            Assert.Equal(mails + 2, user.localMail.Count);
            Assert.Equal(config.times.ToString(), user.adWatchRecord["ad_watch_count_2"]);
            Host.Wait(config.interval + 30);
            // Once the count reaches config.times, the button is hidden, not only disabled.
            Assert.False(adRow.buyBtn.activeSelf);
        }

        /// <summary>
        /// Confirms an ad viewing, waits for its reward, and closes the pop-up it leaves so the
        /// next click starts from the shop.
        /// </summary>
        static void WatchAd()
        {
            GameSession.Click("HeartItem#3.BuyGoods");
            Host.Wait(0.5f);
            GameSession.Click("PopupMessageView_UGUI.OnClickConfirmOK");
            Host.Wait(4f);
            UIManager.CloseUI<PopupMessageView_UGUI>();
        }

        /// <summary>
        /// Returns the text of the first active panel's Content; the pop-up must be open, and null
        /// means no panel was active.
        /// </summary>
        static string PopupContent()
        {
            PopupMessageView_UGUI popup = UIManager.GetUIComponent<PopupMessageView_UGUI>();
            Assert.NotNull(popup);
            foreach (GameObject panel in popup.panelViews)
            {
                if (panel.activeSelf)
                {
                    return panel.transform.Find("Content").GetComponent<Text>().text;
                }
            }
            return null;
        }

        static void ClosePopup()
        {
            GameSession.Click("PopupMessageView_UGUI.OnClickClose");
            Host.Wait(1f);
        }
    }
}
