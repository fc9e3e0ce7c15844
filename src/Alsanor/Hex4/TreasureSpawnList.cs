/*
 * Picks a box index for each level by a weighted random draw. TresureSpawn turns a slash-separated
 * weight string into running totals, and TreasureSpawnList keeps one such spawn per level ID and
 * forwards GetBoxIndex to it.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
  [Serializable]
  public class TresureSpawn : ITresureSpawn,IUpdateable
  {
    private int total;
    private List<int> spawnPercentage = new List<int>();
    public TresureSpawn()
    {

    }

    public string scale
    {
      get; set;
    }

    public int levelID
    {
      get; set;
    }

    /// <summary>
    /// For scale 50/30/20 the totals are 50, 80 and 100; integer Random.Range excludes the upper
    /// bound, so the draw is in 0..99, and a draw of 65 first falls below 80, giving index 1.
    /// </summary>
    public int GetBoxIndex()
    {
      int spawn = UnityEngine.Random.Range(0, total);
      for (int i = 0; i < spawnPercentage.Count; i++) {
        if (spawnPercentage[i] > spawn) {
          return i;
        }
      }
      return spawnPercentage.Count - 1;
    }

    public void Update(JSONNode data)
    {
      levelID = data.GetInt("levelid", 0);
      scale = data.GetString("scale", null);
      spawnPercentage.Clear();
      var strList = scale.Trim().Split('/');
      total = 0;
      for (int i = 0; i < strList.Length; i++) {
        // int.Parse throws on any part that isn't a number; Trim only strips the ends of the whole
        // string.
        total += int.Parse(strList[i]);
        spawnPercentage.Add(total);
      }

    }


  }

  [Serializable]
  public class TreasureSpawnList : ITreasureSpawnList,IUpdateable
  {
    private Dictionary<int, ITresureSpawn> treasureSpawnDic = new Dictionary<int, ITresureSpawn>();
    public TreasureSpawnList()
    {
    }

    public int GetBoxIndex(int levelId)
    {
      // Throws KeyNotFoundException for a level ID with no entry.
      return treasureSpawnDic[levelId].GetBoxIndex();
    }

    public void Update(JSONNode data)
    {
      treasureSpawnDic.Clear();
      var array = data.GetCollection("content", null);
      foreach (var nodeData in array) {
        ITresureSpawn spawn = new TresureSpawn();
        spawn.Update(nodeData);
        // A later entry with the same levelid replaces an earlier one.
        treasureSpawnDic[spawn.levelID] = spawn;
      }
    }
  }
}
