/*
 * Defines AppTrackingData, a bag of settable player counters and labels, and a set of strangeioc
 * signals that each carry one tracking payload type. GatherAppTrackingDataSignal passes its
 * AppTrackingData instance by reference, so every listener works on the same object.
 */
using strange.extensions.signal.impl;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
  /// <summary>
  /// Numeric properties start at 0 and string properties at null until set.
  /// </summary>
  public class AppTrackingData
  {
    public AppTrackingData()
    {

    }
    public int configVersion
    {
      get; set;
    }
    public int lives
    {
      get; set;
    }
    public int currency
    {
      get; set;
    }
    public int softCurrency
    {
      get; set;
    }
    public int maxLevel
    {
      get; set;
    }
    public string maxLevelName
    {
      get; set;
    }
    public string reason
    {
      get; set;
    }
    public int gacha_ticket
    {
      get; set;
    }
    public int fp
    {
      get; set;
    }
  }

  public class GatherAppTrackingDataSignal : Signal<AppTrackingData>
  {
  }



  public class TrackCurrencyTransactionSignal : Signal<TrackCurrencyTransaction.TransactionData>
  {
  }

  public class TrackPuzzleSignal : Signal<TrackPuzzle.TrackPuzzleData>
  {
  }

  public class TrackBoostSignal : Signal<TrackBoosts.TrackBoostData>
  {
  }

  public class TrackMissionSignal : Signal<TrackMission.TrackMissionData>
  {
  }

  public class TrackLangSignal : Signal<TrackChangeLan.TrackChangLangData>
  {
  }

  public class TrackSocialSignal : Signal<TrackSocial.TrackSocialData>
  {
  }

  public class TrackForceUpdateSignal : Signal<TrackForceUpdate.TrackForceUpdateData>
  {
  }
}
