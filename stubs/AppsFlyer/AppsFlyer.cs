// Stand-in for the AppsFlyer SDK (global AppsFlyer, AFInAppEvents): settings are kept and every event is logged; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    static string s_AppId;
    static string s_CustomerUserId;
    static string s_CurrencyCode;

    /// <summary>
    /// Nothing is sent, so the key, debug and sandbox settings change nothing.
    /// </summary>
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appleAppId)
    {
        s_AppId = appleAppId;
    }

    public static void setIsDebug(bool shouldEnable)
    {
    }

    public static void setIsSandbox(bool isSandbox)
    {
    }

    public static void setCustomerUserID(string id)
    {
        s_CustomerUserId = id;
    }

    public static void setCurrencyCode(string currencyCode)
    {
        s_CurrencyCode = currencyCode;
    }

    public static void init(string key, string callbackObject)
    {
        Record("init", "callbacks to " + callbackObject);
    }

    public static void trackAppLaunch()
    {
        Record("app launch", string.Empty);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string values = eventValues == null ? string.Empty : string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value));
        Record("event " + eventName, values);
    }

    /// <summary>
    /// No validation ever runs, so the named callbacks are never called.
    /// </summary>
    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
    {
        Record("validation listener", aObject + "." + callbackMethod + " / " + callbackFailedMethod);
    }

    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
    {
        Record("receipt validation", price + " " + currency);
    }

    /// <summary>
    /// There is no install attribution here, so the named callbacks are never called.
    /// </summary>
    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        Record("conversion data request", callbackObject + "." + callbackMethod + " / " + callbackFailedMethod);
    }

    static void Record(string what, string details)
    {
        Debug.Log("AppsFlyer: " + what + (details.Length > 0 ? " {" + details + "}" : string.Empty)
            + " [app " + s_AppId + ", user " + s_CustomerUserId + ", currency " + s_CurrencyCode + "] - recorded, nothing sent");
    }
}

public static class AFInAppEvents
{
    public const string REVENUE = "af_revenue";
    public const string CONTENT_ID = "af_content_id";
    public const string CURRENCY = "af_currency";
    public const string QUANTITY = "af_quantity";
}
