// Stand-in for the maio ads SDK (global Maio): after Start every zone has a video that plays to the end when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Maio
{
    public enum FailReason
    {
        Unknown,
        AdStockOut,
        NetworkConnection
    }

    public static event Action OnInitialized;
    public static event Action<string, bool> OnChangedCanShow;
    public static event Action<string> OnStartAd;
    public static event Action<string, int, bool, string> OnFinishedAd;
    public static event Action<string> OnClickedAd;
    public static event Action<string> OnClosedAd;
    public static event Action<string, FailReason> OnFailed;

    /// <summary>
    /// Seconds every video lasts; it is reported as the play time of a finished ad.
    /// </summary>
    const int VideoSeconds = 30;

    const string CallbackObject = "MaioCallbacks";

    static bool s_Initialized;
    static readonly HashSet<string> s_Playing = new HashSet<string>();

    public static void SetAdTestMode(bool adTestMode)
    {
        Debug.Log("Maio: test mode " + (adTestMode ? "on" : "off"));
    }

    /// <summary>
    /// Initialisation finishes on a later frame.
    /// </summary>
    public static void Start(string mediaId)
    {
        PluginCallbacks.Post(CallbackObject, () =>
        {
            s_Initialized = true;
            if (OnInitialized != null)
            {
                OnInitialized();
            }
        });
    }

    public static bool CanShow(string zoneId)
    {
        return s_Initialized && !s_Playing.Contains(zoneId);
    }

    /// <summary>
    /// Plays on a later frame: started, finished unskipped with no reward parameter, closed.
    /// </summary>
    public static void Show(string zoneId)
    {
        if (!CanShow(zoneId))
        {
            Debug.Log("Maio: nothing to show in zone " + zoneId);
            return;
        }
        s_Playing.Add(zoneId);
        PluginCallbacks.Post(CallbackObject, () =>
        {
            if (OnStartAd != null)
            {
                OnStartAd(zoneId);
            }
            if (OnFinishedAd != null)
            {
                OnFinishedAd(zoneId, VideoSeconds, false, string.Empty);
            }
            s_Playing.Remove(zoneId);
            if (OnClosedAd != null)
            {
                OnClosedAd(zoneId);
            }
        });
    }
}
