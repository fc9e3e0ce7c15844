/*
 * Tracks owned avatars in a two-level map, keyed first by the type from GetAvatarType and then by
 * avatar or item ID, where each entry holds a list of item IDs. AddAvatarByID registers IDs, and
 * the query methods read back the IDs in a type or the item list of one avatar. Every lookup goes
 * through GetAvatarType, which returns 0 for any ID, so all entries share one bucket.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Foundation.Json.Mutable;
using strange.framework.impl;
namespace Alsanor.Hex4
{
  public class AvatarData
  {
    private const string AVATAR_ITEMS_PAIR = "AVATAR_ITEMS_PAIR";
    private const string CURRENT_FIGHT_AVATAR = "CURRENT_FIGHT_AVATAR";
    
    /// <summary>
    /// The outer key is the type from GetAvatarType; each inner list starts empty when its avatar
    /// is added.
    /// </summary>
    public Dictionary<int, Dictionary<int/* item or avatar ID*/ , List<int>>> avatar_items =
      new  Dictionary<int, Dictionary<int, List<int>>>();

    public AvatarData()
    {
    }

    public void Update(JSONNode data)
    {
      
      
    }

    public IDictionary<string, string> Export()
    {
      var dict = new Dictionary<string, string>{
      };
      return dict;
    }

    /// <summary>
    /// Adds each ID not yet present under its type and returns the last newly added ID, or 0 when
    /// none was new; for [5, 7] with 5 already owned it returns 7, and an empty list returns 0.
    /// </summary>
    public int AddAvatarByID ( List<int> avatarIDs )
    {
      var addedID = 0;
      for (var i = 0 ; i < avatarIDs.Count ; i++) {
        var avatarId = avatarIDs [i];
        var type = GetAvatarType (avatarId);
        if (avatar_items.ContainsKey (type)) {
          var itemDict = avatar_items [type];
          if (itemDict.ContainsKey (avatarId)) {
            //用有 没关系
          } else {
            var l = new List<int > ();
            itemDict [avatarId] = l;
            addedID = avatarId;
          }
        } else {
          var itemDict = new Dictionary<int,List<int>> ();
          var l = new List<int> ();
          itemDict [avatarId] = l;
          avatar_items [type] = itemDict;
          addedID = avatarId;
        }
      }
      return addedID;
    }

    /// <summary>
    /// 得到所有套装item
    /// </summary>
    /// <returns>The all avatar ids.</returns>
    public List<int> GetAllAvatarIDByItem()
    {
      var al = new List<int> ();
      foreach (var items in avatar_items.Values) {
        var dict = items;
        foreach (var itemId in dict.Keys) {
          // IDs of 0 or below are left out of the result.
          if (itemId > 0) {
            al.Add (itemId);
          }
        }
      }
      return al;
    }

    public List<int> GetAvatarIDOfType ( int avatarID )
    {
      var list = new List<int> ();
      var type = GetAvatarType (avatarID);
      if (avatar_items.ContainsKey (type)) {
        var itemDict = avatar_items [type];
        foreach (var itemId in itemDict.Keys) {
          if (itemId > 0) {
            list.Add (itemId);
          }
        }
        // Sorted ascending, unlike GetAllAvatarIDByItem, which keeps dictionary order.
        list.Sort ();
      }
      return list;
    }

    public bool IsGotAvatar ( int avatarID )
    {
      var type = GetAvatarType (avatarID);
      if (avatar_items.ContainsKey (type) && avatar_items [type].ContainsKey (avatarID)) {
        return true;
      }

      return false;
    }

    public int GetAvatarType ( int avatarID )
    {
      return 0;
    }

    public List<int> GetItemIDOfAvatar ( int avatarID )
    {
      var list = new List<int> ();
      var type = GetAvatarType (avatarID);
      if (avatar_items.ContainsKey (type)) {
        var itemDict = avatar_items [type];
        if (itemDict.ContainsKey (avatarID)) {
          // Copies into a new list, so callers can't change the stored list through the result.
          list.AddRange (itemDict [avatarID]);
        } else {
          //用有 没关系
        }
      } else {
        //用有 没关系
      }
      return list;
    }
  }
}
