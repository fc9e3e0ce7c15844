/*
 * Wraps two video ad SDKs, Maio and Tapjoy, behind one component that reports whether an ad can
 * show, shows one, and raises onFinishVedio when playback ends, fails or is dismissed. Start wires
 * the Maio callbacks and starts Maio, while OnEnable and OnDisable add and remove the Tapjoy
 * placement, currency and connect handlers as a matched pair. Update polls until Tapjoy reports a
 * connection, then RequestFinishPlacement creates the single finish-task placement that
 * IsTapjoyAdReady and PlayTapjoyAd rely on. PlayAd prefers Maio for Japanese and otherwise uses
 * Tapjoy. After each dismissal the placement requests new content so the next ad can load. Status
 * text from the handlers is collected in output.
 */
using TapjoyUnity;
using UnityEngine;
using System;


namespace Alsanor.Hex4
{
    public class AdService : MonoBehaviour
    {

        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened instance and stays null
        /// until one exists.
        /// </summary>
        public static AdService Instance = null;

        public const int MAIN_HUD = 1;
        public const int PRESTART = 4;
        public const int ADD_ENERGY = 2;
        /// <summary>
        /// Read once in Start and passed to Maio.SetAdTestMode before Maio.Start; changing the
        /// field afterwards is not re-applied.
        /// </summary>
        public bool IsMaioTestMode;

        /// <summary>
        /// Incremented by PlayAd on every call made while the language is Japanese, whether or not
        /// an ad was actually shown.
        /// </summary>
        private int adPlayTimes;

        const string media = "YOUR_MAIO_MEDIA";
        public const string MEDIA_ID = "YOUR_MAIO_MEDIA_ID";
        public const string ZONE_ID = "YOUR_MAIO_ZONE_ID";
        const int spot = 1;

        /// <summary>
        /// Raised from several callbacks: Maio finished, closed and failed, and Tapjoy video
        /// complete, video error and finish-task dismissal. One playback can therefore raise it
        /// more than once, for example a Tapjoy video completion followed by its dismissal, so
        /// handlers must tolerate repeats.
        /// </summary>
        public event Action onFinishVedio;


        int interval = 50;
        public string samplePlacementName = "video_unit";
        /// <summary>
        /// Name of the one placement this service creates; HandlePlacementRequestSuccess and
        /// HandlePlacementContentDismiss compare incoming placement names against it.
        /// </summary>
        public string finishTaskPlacementName = "FinishTask";


        /// <summary>
        /// Last status message from the request, content and currency handlers; each handler
        /// overwrites whatever the previous one wrote.
        /// </summary>
        public string output = string.Empty;
        /// <summary>
        /// Created lazily by RequestFinishPlacement once Tapjoy is connected; until then it is null
        /// and IsTapjoyAdReady reports false.
        /// </summary>
        public TJPlacement finishTaskPlacement;

        public bool shouldPreload = false;


        /// <summary>
        /// Set when a request for the finish-task placement returns available content and cleared
        /// on any placement dismissal; IsTapjoyAdReady asks the placement directly instead of
        /// reading this flag.
        /// </summary>
        public bool contentIsReadyForPlacement = false;

        /// <summary>
        /// Frame counter for Update's connection polling, reset to 0 each time it reaches 100.
        /// </summary>
        int count = 0;

        /// <summary>
        /// Once true, Update stops polling, so the placement is created through that path at most
        /// once.
        /// </summary>
        public bool isTapjoyConnected = false;

        void Awake()
        {
            Instance = this;
        }
        void Start()
        {
            // Handlers are attached before Maio.Start is called at the end of Start, so none of
            // its callbacks can fire before they are in place.
            Maio.OnInitialized += () =>
            {
            };

            Maio.OnChangedCanShow += (zoneId, newValue) =>
            {
            };

            Maio.OnStartAd += (zoneId) =>
            {
            };

            // Playtime, skip state and reward parameter are ignored, so a skipped Maio ad is
            // reported to listeners the same way as a fully watched one.
            Maio.OnFinishedAd += (zoneId, playtime, skipped, rewardParam) =>
            {
                if (this.onFinishVedio != null)
                {
                    this.onFinishVedio();
                }
            };

            Maio.OnClickedAd += (zoneId) =>
            {
            };

            // 广告视频正常播放结束或用户跳过时触发事件。
            Maio.OnClosedAd += zoneId =>
            {
                if (this.onFinishVedio != null)
                {
                    this.onFinishVedio();
                }
            };

            // 广告视频播放失败时触发事件。
            Maio.OnFailed += (zoneId, reason) =>
            {
                if (this.onFinishVedio != null)
                {
                    this.onFinishVedio();
                }
            };
            Maio.SetAdTestMode(IsMaioTestMode);

            Maio.Start(MEDIA_ID);
        }
        /// <summary>
        /// True when either SDK can show now, with Maio checked first. PlayAd tries Maio only for
        /// Japanese, so for other languages only the Tapjoy part of this answer matters to what
        /// PlayAd does.
        /// </summary>
        public bool IsAdReady()
        {
            if (IsMaionAdReady())
            {
                return true;
            }
            if (IsTapjoyAdReady())
            {
                return true;
            }
            return false;
        }
        private bool IsMaionAdReady()
        {
            if (Maio.CanShow(ZONE_ID))
            {
                return true;
            }
            return false;
        }
        void PlayMaioAD()
        {
            Maio.Show(ZONE_ID);
        }
        /// <summary>
        /// Shows at most one ad. For Japanese the order is Maio, then Tapjoy; for any other
        /// language only Tapjoy is tried. If nothing is ready the call does nothing and
        /// onFinishVedio is not raised, so callers waiting on that event should check IsAdReady
        /// first.
        /// </summary>
        public void PlayAd()
        {

            SystemLanguage currLanguage = calmefen.Localization.GetCurrentLanguage();

            if (currLanguage == SystemLanguage.Japanese)
            {
                if (IsMaionAdReady())
                {
                    PlayMaioAD();
                }
                else
                {
                    if (IsTapjoyAdReady())
                    {
                        PlayTapjoyAd();
                    }
                }
                adPlayTimes++;
            }
            else
            {
                if (IsTapjoyAdReady())
                {
                    PlayTapjoyAd();
                }
            }
        }

#region Tiggger

        // Create delegates for all of the Tapjoy Placement events
        void OnEnable()
        {
            // Every handler added here is removed in OnDisable, which keeps the subscriptions
            // balanced so that re-enabling the component does not register them twice; the two
            // lists must be changed together.
            UnityEngine.Debug.Log("C# PlacementExample Enable -- Adding Tapjoy Placement delegates");
            TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
            TJPlacement.OnContentReady += HandlePlacementContentReady;
            TJPlacement.OnContentShow += HandlePlacementContentShow;
            TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
            TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest += HandleOnRewardRequest;
            TJPlacement.OnVideoStart += HandleVideoStart;
            TJPlacement.OnVideoError += HandleVideoError;
            TJPlacement.OnVideoComplete += HandleVideoComplete;

            // Create delegates for the currency events
            Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
            Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;

            // Create delegate for Connect events
            Tapjoy.OnConnectSuccess += HandleConnectSuccess;
            Tapjoy.OnConnectFailure += HandleConnectFailure;
        }
        /// <summary>
        /// The connect handlers only log; readiness is detected by Update polling
        /// Tapjoy.IsConnected instead.
        /// </summary>
        public void HandleConnectSuccess() {
            UnityEngine.Debug.Log("C#: Handle Connect Success");
        }
        public void HandleConnectFailure() {
            UnityEngine.Debug.Log("C#: Handle Connect Failure");
        }

        /// <summary>
        /// Checks Tapjoy.IsConnected only on every 100th frame until connected; at 60 frames per
        /// second that is one check about every 1.7 seconds. The flag is set before the placement
        /// request, so the request happens once.
        /// </summary>
        void Update()
        {
            if (!isTapjoyConnected)
            {
                count++;

                if (count == 100)
                {
                    count = 0;
                    if (Tapjoy.IsConnected)
                    {
                        isTapjoyConnected = true;
                        RequestFinishPlacement();
                    }

                }

            }
        }
        /// <summary>
        /// Creates and requests the placement only when none exists, so repeated calls do nothing;
        /// later refreshes come from HandlePlacementContentDismiss calling RequestContent again.
        /// </summary>
        public void RequestFinishPlacement()
        {
            if (finishTaskPlacement == null)
            {
                finishTaskPlacement = TJPlacement.CreatePlacement(finishTaskPlacementName);

                // If CreatePlacement gives back null, no request is made and the field stays null,
                // letting a later call try again.
                if (finishTaskPlacement != null)
                {
                    finishTaskPlacement.RequestContent();
                }
            }
        
        }

        /// <summary>
        /// Mirrors OnEnable handler for handler; the Maio handlers attached in Start are not
        /// touched here.
        /// </summary>
        void OnDisable()
        {
            UnityEngine.Debug.Log("C#: Disabling and removing Tapjoy Delegates");

            TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
            TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
            TJPlacement.OnContentReady -= HandlePlacementContentReady;
            TJPlacement.OnContentShow -= HandlePlacementContentShow;
            TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
            TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
            TJPlacement.OnVideoStart -= HandleVideoStart;
            TJPlacement.OnVideoError -= HandleVideoError;
            TJPlacement.OnVideoComplete -= HandleVideoComplete;
            // Remove delegates for the currency events
            Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
            Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;

            UnityEngine.Debug.Log("C#: Disabling and removing Tapjoy Delegates");
            // Remove delegate for Connect events
            Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
            Tapjoy.OnConnectFailure -= HandleConnectFailure;
        
        
        }
        /// <summary>
        /// Only the finish-task placement with available content sets contentIsReadyForPlacement.
        /// An offerwall_unit response is accepted without action, and any placement without content
        /// just records the message.
        /// </summary>
        public void HandlePlacementRequestSuccess(TJPlacement placement)
        {
            if (placement.IsContentAvailable())
            {
                if (placement.GetName() == finishTaskPlacementName)
                {
                    UnityEngine.Debug.Log("C#: Content available for " + placement.GetName());
                    output = "Content available for " + placement.GetName();
                    contentIsReadyForPlacement = true;

                }
                else if (placement.GetName() == "offerwall_unit")
                {
                }
            }
            else
            {
                output = "No content available for " + placement.GetName();
                UnityEngine.Debug.Log("C#: No content available for " + placement.GetName());
            }
        }
        /// <summary>
        /// Logs and records the error only; no new request is made here.
        /// </summary>
        public void HandlePlacementRequestFailure(TJPlacement placement, string error)
        {
            UnityEngine.Debug.Log("C#: HandlePlacementRequestFailure");
            UnityEngine.Debug.Log("C#: Request for " + placement.GetName() + " has failed because: " + error);
            output = "Request for " + placement.GetName() + " has failed because: " + error;
        }
        /// <summary>
        /// Ready only when the placement exists and Tapjoy reports its content ready; before the
        /// connection is detected it returns false because the placement is still null.
        /// </summary>
        bool  IsTapjoyAdReady() {
            if (finishTaskPlacement != null && finishTaskPlacement.IsContentReady())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// playTapjoy Ad
        /// </summary>
        void PlayTapjoyAd() {


            // The placement is not null-checked here, so callers go through IsTapjoyAdReady first,
            // as PlayAd does.
            finishTaskPlacement.ShowContent();
        }
        /// <summary>
        /// Only logs and records a status; readiness is read from the placement itself by
        /// IsTapjoyAdReady.
        /// </summary>
        public void HandlePlacementContentReady(TJPlacement placement)
        {
            UnityEngine.Debug.Log("C#: HandlePlacementContentReady Name = " + placement.GetName());
            output = "HandlePlacementContentReady";
            if (placement.IsContentAvailable())
            {
            }
            else
            {
                UnityEngine.Debug.Log("C#: no content");
            }
        }
        public void HandlePlacementContentShow(TJPlacement placement)
        {
            UnityEngine.Debug.Log("C#: HandlePlacementContentShow");
        }
        public void HandlePlacementContentDismiss(TJPlacement placement)
        {
            UnityEngine.Debug.Log("C#: HandlePlacementContentDismiss");



            // Cleared for any dismissed placement, not only the finish-task one.
            contentIsReadyForPlacement = false;

            // For the finish-task placement, dismissal counts as the end of the ad, and
            // RequestContent starts loading the next one so IsTapjoyAdReady can become true again.
            if (placement.GetName() == finishTaskPlacementName)
            {
                if (this.onFinishVedio != null)
                {
                    this.onFinishVedio();
                }
                finishTaskPlacement.RequestContent();

            }
        }
        /// <summary>
        /// Purchase and reward requests are acknowledged with Completed at once; nothing is granted
        /// in either handler.
        /// </summary>
        void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
        {
            UnityEngine.Debug.Log("C#: HandleOnPurchaseRequest");

            request.Completed();
        }
        void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
        {
            UnityEngine.Debug.Log("C#: HandleOnRewardRequest");
            request.Completed();
        }
#region CurrencyCallbacks
        // Implementation for Tapjoy Awarded Currency callback - Success
        public void HandleAwardCurrencyResponse(string currencyName, int balance)
        {
            UnityEngine.Debug.Log("C#: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
            output = "Awarded Currency -- " + currencyName + " Balance: " + balance;
        }

        // Implementation for Tapjoy Awarded Currency callback - Failure
        public void HandleAwardCurrencyResponseFailure(string error)
        {
            UnityEngine.Debug.Log("C#: HandleAwardCurrencyResponseFailure: " + error);
        }

        // Implementation for Tapjoy Get Currency Balance callback - Success
        public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
        {
            UnityEngine.Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);

            output = currencyName + " Balance: " + balance;
        }

        // Implementation for Tapjoy Get Currency Balance callback - Failure
        public void HandleGetCurrencyBalanceResponseFailure(string error)
        {
            UnityEngine.Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);

        }

        // Implementation for Tapjoy Spend Currency callback - Success
        public void HandleSpendCurrencyResponse(string currencyName, int balance)
        {
            UnityEngine.Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
            output = currencyName + " Balance: " + balance;
        }

        // Implementation for Tapjoy Spend Currency callback - Failure
        public void HandleSpendCurrencyResponseFailure(string error)
        {
            UnityEngine.Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);

        }

        // Implementation for Tapjoy Earned Currency callback
        public void HandleEarnedCurrency(string currencyName, int amount)
        {
            // Besides recording the amount, it asks Tapjoy to show its standard earned-currency
            // alert to the player.
            UnityEngine.Debug.Log("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
            output = currencyName + " Earned: " + amount;

            // Display an alert notifying the user how much currency they earned
            Tapjoy.ShowDefaultEarnedCurrencyAlert();
        }
#endregion

        // Implementation for Placement Video Start Callback
        public void HandleVideoStart(TJPlacement placement)
        {
            UnityEngine.Debug.Log("C#: HandleVideoStarted for placement " + placement.GetName());
        }
        // Implementation for Placement Video Error Callback
        public void HandleVideoError(TJPlacement placement, string message)
        {
            // A video error also raises onFinishVedio, so listeners get the same signal for a
            // failure as for a completion.
            UnityEngine.Debug.Log("C#: HandleVideoError for placement " + placement.GetName() + "with message: " + message);

            if (this.onFinishVedio != null)
            {
                this.onFinishVedio();
            }
        }
        // Implementation for Placement Video Complete Callback
        public void HandleVideoComplete(TJPlacement placement)
        {
            // For the finish-task placement, the later dismissal raises onFinishVedio a second
            // time.
            UnityEngine.Debug.Log("C#: HandleVideoComplete for placement " + placement.GetName());
            if (this.onFinishVedio != null)
            {
                this.onFinishVedio();
            }
        }
        void ResetCurrencyLabel()
        {
            // Puts a waiting message in output until a currency handler replaces it.
            output = "Updating Currency...";
        }
        // Dummy data for testing
        string getDummySkuDetails()
        {
            // Returns a fixed JSON product description for testing; price_amount_micros 3330000 is
            // 3.33 in millionths, matching the price string.
            string skuDetails = "{\"title\":\"TITLE\",\"price\":\"$3.33\",\"type\":\"inapp\",\"description\":\"DESC\",\"price_amount_micros\":3330000,\"price_currency_code\":\"USD\",\"productId\":\"3\"}";
            return skuDetails;
        }

        string getDummyPurchaseData()
        {
            // Returns null, as getDummyDataSignature does.
            return null;
        }

        string getDummyDataSignature()
        {
            return null;
        }
        #endregion

    }
}
