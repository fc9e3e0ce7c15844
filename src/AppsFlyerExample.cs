/*
 * Minimal AppsFlyer setup with debug always on: sets the key and app id, tracks launch, and
 * requests conversion data through named callbacks.
 */
using UnityEngine;

public class AppsFlyerExample : MonoBehaviour {

    void Start() {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");  
        AppsFlyer.setIsDebug(true);
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.trackAppLaunch(); //Once - before initialization
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
    }
}
