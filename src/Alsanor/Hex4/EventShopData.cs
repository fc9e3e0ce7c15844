/*
 * Stores a currency balance and per-item counts for each shop event ID, loaded from and exported
 * to two JSON strings. Update replaces both maps from a node, the Add and Sub methods change
 * balances and item counts in memory, and Export writes the current state back under the same
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using strange.framework.impl;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
  public class EventShopData
  {
    private const string EVENT_SHOP_CURRENCY = "event_shop_currency";
    private const string EVENT_SHOP_DATA = "event_shop_data";

    private Dictionary<int, int> eventCurrencyData = new Dictionary<int, int>();
    //<eventID，<itemID，num>>
    private Dictionary<int, Dictionary<int, int>> eventShopData = new Dictionary<int, Dictionary<int, int>>();
    public EventShopData()
    {
    }

    public void Update(JSONNode data)
    {
      // Each map is loaded in its own try block, so a failure in one still lets the other load;
      // because Clear runs first, a map that fails to load stays empty.
      try {
        eventShopData.Clear();
        eventShopData = Alsanor.Foundation.Json.JSON.Deserialize<Dictionary<int, Dictionary<int, int>>>( data.GetString(EVENT_SHOP_DATA, null));
      }  catch (Exception e) {
        Log.Error("Deserialize event_shop_data exception " + data.ToString(), string.Empty);
      }   

      //eventCurrencyData
      try {
        eventCurrencyData.Clear();
        eventCurrencyData = Alsanor.Foundation.Json.JSON.Deserialize<Dictionary<int, int>>( data.GetString(EVENT_SHOP_CURRENCY, null));
      }  catch (Exception e) {
        Log.Error("Deserialize event_shop_currency exception " + data.ToString(), string.Empty);
      }   
    }

    public IDictionary<string, string> Export()
    {
      var dict = new Dictionary<string, string>{
        { EVENT_SHOP_DATA, JSON.Serialize(eventShopData)}, 
        {EVENT_SHOP_CURRENCY,JSON.Serialize(eventCurrencyData)}
      };
      return dict;
    }

    public int GetEventCurrency(int shopEventID)
    {
      if (eventCurrencyData.ContainsKey(shopEventID)) {
        return eventCurrencyData[shopEventID];
      }
      return 0;
    }

    /// <summary>
    /// Adds num to the stored balance, or starts a new entry at num when the event has none.
    /// </summary>
    public void AddEventCurrency(int shopEventID, int num)
    {
      if (eventCurrencyData.ContainsKey(shopEventID)) {
        var value = eventCurrencyData[shopEventID];
        eventCurrencyData[shopEventID] = value + num;
      } else {
        eventCurrencyData[shopEventID]= num;
      }
    }

    /// <summary>
    /// The result is floored at 0, so a balance of 5 minus 8 becomes 0; an event with no entry is
    /// left without one.
    /// </summary>
    public void SubEventCurrency(int shopEventID, int num)
    {
      if (eventCurrencyData.ContainsKey(shopEventID)) {
        var value = eventCurrencyData[shopEventID];
        var result = value - num;
        if (result < 0) {
          result = 0;
        }
        eventCurrencyData[shopEventID]= result;
      } 
    }

    /// <summary>
    /// Returns 0 when either the event or the item is missing.
    /// </summary>
    public int GetShopItemNum(int eventID, int itemID)
    {
      Dictionary<int, int> itemData = null;
      if (eventShopData.ContainsKey(eventID)) {
        itemData = eventShopData[eventID];
        if (itemData.ContainsKey(itemID)) {
          return itemData[itemID];
        }
        return 0;
      } else {
        return 0;
      }
    }

    /// <summary>
    /// Adds num to the item's count, creating the event's inner map or the item entry as needed.
    /// </summary>
    public void AddShopItem(int eventID, int itemID, int num)
    {
      Dictionary<int, int> itemData = null;
      if (eventShopData.ContainsKey(eventID)) {
        itemData = eventShopData[eventID];
        if (itemData.ContainsKey(itemID)) {
          int count = itemData[itemID];
          itemData[itemID] = count + num;
        } else {
          itemData[itemID] = num;
        }
      } else {
        itemData = new Dictionary<int, int>();
        itemData[itemID] = num;
        eventShopData[eventID] = itemData;
      }
    }


  }
}
