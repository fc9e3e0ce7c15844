/*
 * Configures the AppsFlyer SDK and the Pitaya data layer once at startup. Then, by polling each
 * frame, it hands the Pitaya user id to AppsFlyer as the customer user id as soon as that id is
 * available. Receipt validation and rich events pass unchanged to AppsFlyer through two private
 * wrappers.
 */
using UnityEngine;
using System.Collections.Generic;
using Pitaya;
using Pitaya.Services;

public class AppsFlyerController : MonoBehaviour
{
    void Start()
    {
        print ("AppsFlyer init");
        string appsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
        AppsFlyer.setAppsFlyerKey (appsFlyerDevKey);
        // Debug logging and sandbox mode are both on in development builds and off otherwise.
        AppsFlyer.setIsDebug (Debug.isDebugBuild);
        AppsFlyer.setIsSandbox (Debug.isDebugBuild);
        AppsFlyer.setCurrencyCode ("JPY");
        AppsFlyer.trackAppLaunch (); //Once - before initialization
        // The callbacks object name here is the same one the in-app validation listener below
        // reports to.
        AppsFlyer.init(appsFlyerDevKey, "AppsFlyerTrackerCallbacks");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        EvleRix.Data.PitayaData.Init ("YOUR_EVLERIX_APP_KEY", "YOUR_EVLERIX_APP_SECRET", Alsanor.Hex4.BuildEnvironmentConfig.current.channel, Application.platform.ToString (), Debug.isDebugBuild);
    }

    bool tokenSent = false;
    /// <summary>
    /// Set after the id has been passed once, so Update stops calling AppsFlyer.
    /// </summary>
    bool userIDSet = false;
    void Update()
    {
        // Instance is tested first because the service may not exist yet; the user id data is
        // fetched again below rather than kept.
        if (!userIDSet && PitayaService.Instance && PitayaService.Instance.GetPitayaUserIDData () != null) {
            AppsFlyer.setCustomerUserID(Pitaya.Services.PitayaService.Instance.GetPitayaUserIDData ().user_id);
            userIDSet = true;
        }
    }

    void ValidateReceipt (string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> additionalParametes) {
        AppsFlyer.validateReceipt (publicKey, purchaseData, signature, price, currency, additionalParametes);
    }

    void TrackEvent (string key, Dictionary<string, string> param) {
        Dictionary<string, string> eventValues = param;
        AppsFlyer.trackRichEvent (key, eventValues);
    }
        
}
