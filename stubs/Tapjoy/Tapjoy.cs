// Stand-in for the Tapjoy SDK (TapjoyUnity): always connected; every placement has a video ready that plays to the end when shown; purchases are only logged.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string, int> OnAwardCurrencyResponse;
        public static event Action<string> OnAwardCurrencyResponseFailure;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnEarnedCurrency;

        /// <summary>
        /// The connection is made before any script runs, so it is there from the start.
        /// </summary>
        public static bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// No currency is ever earned here, so there is nothing to show.
        /// </summary>
        public static void ShowDefaultEarnedCurrencyAlert()
        {
        }

        public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
        {
            Debug.Log("Tapjoy.TrackPurchase: " + productId + " " + price + " " + currencyCode
                + (campaignId != null ? " campaign " + campaignId : string.Empty) + " - recorded, nothing sent");
        }
    }

    public class TJPlacement
    {
        const string CallbackObject = "TapjoyUnity";

        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;
        public static event Action<TJPlacement> OnVideoStart;
        public static event Action<TJPlacement, string> OnVideoError;
        public static event Action<TJPlacement> OnVideoComplete;

        readonly string m_Name;
        bool m_ContentAvailable;
        bool m_ContentReady;

        TJPlacement(string name)
        {
            m_Name = name;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public string GetName()
        {
            return m_Name;
        }

        public bool IsContentAvailable()
        {
            return m_ContentAvailable;
        }

        public bool IsContentReady()
        {
            return m_ContentReady;
        }

        /// <summary>
        /// A later frame reports the request answered and the video loaded.
        /// </summary>
        public void RequestContent()
        {
            PluginCallbacks.Post(CallbackObject, () =>
            {
                m_ContentAvailable = true;
                Raise(OnRequestSuccess);
                m_ContentReady = true;
                Raise(OnContentReady);
            });
        }

        /// <summary>
        /// Plays the loaded video on a later frame: shown, started, completed, dismissed. The
        /// content is used up; RequestContent loads the next one.
        /// </summary>
        public void ShowContent()
        {
            if (!m_ContentReady)
            {
                Debug.Log("Tapjoy: placement " + m_Name + " has no content ready to show");
                return;
            }
            m_ContentReady = false;
            m_ContentAvailable = false;
            PluginCallbacks.Post(CallbackObject, () =>
            {
                Raise(OnContentShow);
                Raise(OnVideoStart);
                Raise(OnVideoComplete);
                Raise(OnContentDismiss);
            });
        }

        void Raise(Action<TJPlacement> handler)
        {
            if (handler != null)
            {
                handler(this);
            }
        }
    }

    public class TJActionRequest
    {
        public void Completed()
        {
        }
    }
}
