/*
 * Holds one boost's owned, free and per-level used counts, loads and exports the owned and
 * purchased amounts as JSON, and offers a helper that formats seconds as hours, minutes and
 * seconds.
 */
using System;
using System.Collections.Generic;
using strange.framework.impl;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
  [Serializable]
  public class BoostData
  {
    #region public interface

    private const string AMOUNT_KEY = "amount";
    private const string NEXT_REFILL_AT_KEY = "nextRefillAt";
    private const string AMOUNT_PURCHASED_KEY = "amountPurchased";
    public  int amount;
    public int useAmount;
    public const int USE_AMOUNT_LIMIT_PER_LEVEL = 100;
    public int freeAmount;
    public BoostData()
    {
    }

    public bool IsExceedUseLimit()
    {
      if (useAmount >= USE_AMOUNT_LIMIT_PER_LEVEL) {
        return true;
      }
      return false;
    }

    public bool HasAmount()
    {
      // Free units are checked before paid ones, and either count being positive is enough.
      if (freeAmount > 0) {
        return true;
      }
      if (amount > 0) {
        return true;
      }
      return false;
    }

    public int amountPurchased
    {
      get;set;
    }
    public void Update(JSONNode data)
    {
      amount = data.GetInt(AMOUNT_KEY, 0);
      amountPurchased = data.HasKey(AMOUNT_PURCHASED_KEY) ? data.GetInt(AMOUNT_PURCHASED_KEY, 0) : 0;
    }

    public IDictionary<string, int> Export()
    {
      // useAmount and freeAmount are not part of the export.
      var dict = new Dictionary<string, int>{
        { AMOUNT_KEY, amount },
        { AMOUNT_PURCHASED_KEY, amountPurchased }
      };
      return dict;
    }

    public static string GetFormatedRemainingTime( string timerTemplate, int remainingTime )
    {
      // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, formatted as 01, 02 and 05
      // into the template's {0}, {1} and {2}; hours are not wrapped at 24.
      int hours = remainingTime / 60 / 60;
      int minutes = (remainingTime / 60) % 60;
      int seconds = remainingTime %  60;

      string hheString = hours     < 10 ? "0" + hours     : hours.ToString();
      string mmString = minutes   < 10 ? "0" + minutes   : minutes.ToString();
      string ssString = seconds   < 10 ? "0" + seconds   : seconds.ToString();

      return string.Format( timerTemplate, hheString, mmString, ssString );
    }
    #endregion
  }
}
