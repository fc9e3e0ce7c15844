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
        MaioBridge.Post(() =>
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
        MaioBridge.Post(() =>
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

    /// <summary>
    /// The object the native plugin would call back into: what is posted runs in a later frame's
    /// Update; a callback that throws is logged and the others still run.
    /// </summary>
    internal sealed class MaioBridge : MonoBehaviour
    {
        static MaioBridge s_Instance;

        readonly List<KeyValuePair<int, Action>> m_Queue = new List<KeyValuePair<int, Action>>();

        internal static void Post(Action action)
        {
            if (s_Instance == null)
            {
                var go = new GameObject("MaioCallbacks");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<MaioBridge>();
            }
            s_Instance.m_Queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            List<KeyValuePair<int, Action>> due = m_Queue.FindAll(a => a.Key < Time.frameCount);
            m_Queue.RemoveAll(a => a.Key < Time.frameCount);
            foreach (KeyValuePair<int, Action> a in due)
            {
                try
                {
                    a.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
