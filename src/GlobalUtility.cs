using System;
using System.Text;
using Alsanor.Hex4;
using Alsanor.NumberUtils;

public static class GlobalUtility
{
    public enum CheckGetRewardReturnStatus
    {
        Success,
        EnergyOverLimit,
        UnKnown,
    }

    static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    static DateTime s_startTime;
    static float s_lastRealtime = float.MaxValue;

    /// <summary>
    /// The device's local time: the clock read at start-up, moved on by the time the app has run
    /// since (Time.realtimeSinceStartup), so timers such as energy recovery follow the frames the
    /// engine runs. A restarted engine clock reads the device clock again.
    /// </summary>
    public static DateTime TimeNow
    {
        get
        {
            float realtime = UnityEngine.Time.realtimeSinceStartup;
            if (realtime < s_lastRealtime)
            {
                s_startTime = DateTime.Now.AddSeconds(-realtime);
            }
            s_lastRealtime = realtime;
            return s_startTime.AddSeconds(realtime);
        }
    }

    /// <summary>
    /// Profiler marks; they only record in builds made with the profiler.
    /// </summary>
    public static void BeginProfilerSample(string name)
    {
#if ENABLE_PROFILER
        UnityEngine.Profiling.Profiler.BeginSample(name);
#endif
    }

    public static void EndProfilerSample(string name)
    {
#if ENABLE_PROFILER
        UnityEngine.Profiling.Profiler.EndSample();
#endif
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC; local or unspecified times are taken as local time.
    /// </summary>
    public static long GetUnixTimeStamp(DateTime time)
    {
        return (long)(time.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
    }

    /// <summary>
    /// The current Unix time in seconds, or in milliseconds when inSeconds is false.
    /// </summary>
    public static long GetTimeStamp(bool inSeconds = true)
    {
        TimeSpan span = TimeNow.ToUniversalTime() - UNIX_EPOCH;
        return inSeconds ? (long)span.TotalSeconds : (long)span.TotalMilliseconds;
    }

    public static int GetCurDateTimeToStamp()
    {
        return (int)GetUnixTimeStamp(TimeNow);
    }

    /// <summary>
    /// A countdown: 125 gives "02:05", 3725 gives "1:02:05". Negative times show as "00:00".
    /// </summary>
    public static string GetShowTime(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        int hours = seconds / 3600;
        int minutes = seconds % 3600 / 60;
        int rest = seconds % 60;
        if (hours > 0)
        {
            return string.Format("{0}:{1:D2}:{2:D2}", hours, minutes, rest);
        }
        return string.Format("{0:D2}:{1:D2}", minutes, rest);
    }

    /// <summary>
    /// Always hours, minutes and seconds: 125 gives "00:02:05".
    /// </summary>
    public static string GetSecondString(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
    }

    /// <summary>
    /// 1234567 gives "1,234,567".
    /// </summary>
    public static string ThousandsNum(int num)
    {
        return num.FormatWithThousandsSeparator(",");
    }

    /// <summary>
    /// Names and texts from the server come as UTF-8 in base64. Text that is not base64 is given
    /// back as it is.
    /// </summary>
    public static string DecodeBase64(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        try
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
        catch (FormatException)
        {
            return text;
        }
    }

    public static bool IsUnlimitEnergyTime()
    {
        return ModelInstance.Instance.user.unlimitEnergyTime > 0;
    }

    /// <summary>
    /// An energy reward cannot be taken while energy is full or unlimited.
    /// </summary>
    public static CheckGetRewardReturnStatus CheckCanGetReward(RewardConfig.RewardInfo reward)
    {
        if (reward == null)
        {
            return CheckGetRewardReturnStatus.UnKnown;
        }
        if (reward.rewardType == RewardConfig.RewardType.Energy
            && (ModelInstance.Instance.user.energy >= ModelInstance.Instance.settings.maxEnergy || IsUnlimitEnergyTime()))
        {
            return CheckGetRewardReturnStatus.EnergyOverLimit;
        }
        return CheckGetRewardReturnStatus.Success;
    }
}
