/*
 * Keeps a player's best scores: normal levels in levelScores indexed by level number, event levels
 * in eventLevelScores indexed by their offset from LevelType.EVENT_BASE_LEVEL, and treasure levels
 * in two dictionaries. GetScore routes a level number to the right store, the setters keep only
 * strictly higher values, and the two lists are exported to JSON and merged with incoming network
 * data.
 */
using System;
using System.Collections.Generic;

using Alsanor.Foundation.Json;
using System.Linq;

using Alsanor.Services.Identity;
using Alsanor.Foundation.Json.Mutable;

namespace Alsanor.Hex4
{
  [Serializable]
  public class UserBase 
  {
    public const string LEVEL_SCORES = "levelScores";
    public const string EVENT_LEVEL_SCORES = "eventLevelScores";

    public UserBase()
    {
      levelScores = new List<int>();
      eventLevelScores = new List<int>();
    }
    public bool isMaxLevelNew
    {
      get;set;
    }
    public List<int> levelScores
    {
      get;
      set;
    }
    public List<int> eventLevelScores
    {
      get;
      set;
    }

    public int lastScoreCount
    {
      get;
      set;
    }
    public int lastEventScoreCount
    {
      get;
      set;
    }

    /// <summary>
    /// Pads levelScores with defaultValue until index levelNum exists and sets isMaxLevelNew
    /// whenever it grows; for Count 2 and levelNum 3 it adds two entries.
    /// </summary>
    protected void EnsureScoreEntry(int levelNum, int defaultValue = 0)
    {
      while (levelScores.Count < levelNum + 1) {
        isMaxLevelNew = true;
        levelScores.Add(defaultValue);
      }
    }

    /// <summary>
    /// Writes only a strictly higher score and returns whether it did; an equal score returns false
    /// and leaves the entry unchanged.
    /// </summary>
    public bool SetEventScore(int levelNum, int score)
    {
      EnsureEventScoreEntry(levelNum);
      var lastScore = GetEventScore(levelNum);
      var isNewHighscore = (lastScore < score);
      if( isNewHighscore )
      {
        eventLevelScores[levelNum] = score;
      }
      return isNewHighscore;
    }
    protected void EnsureEventScoreEntry(int levelNum, int defaultValue = 0)
    {
      while (eventLevelScores.Count < levelNum + 1) {
        isMaxLevelNew = true;
        eventLevelScores.Add(defaultValue);
      }
    }
    public int GetEventScore(int levelNum)
    {
      return (levelNum < eventLevelScores.Count) ? eventLevelScores[levelNum] : 0;
    }

    /// <summary>
    /// Merges an export of the local lists with the incoming node and returns the result without
    /// changing this object's fields.
    /// </summary>
    public virtual JSONNode UpdateNetwork( JSONNode data )
    {
      var localData = ExportToNetwork();
      data = MergeData(localData, data);

      return data;
    }

    private JSONNode MergeData( JSONNode localData, JSONNode data )
    {
      var mergeHandler = new UserDataMergeHandler();
      return mergeHandler.MergeDictionaries( localData, data );
    }

    public virtual JSONNode ExportToNetwork()
    {
      // Only the two score lists are exported; the treasure dictionaries are not included.
      var dict = JSON.Factory.CreateObjectAsNode();
      MutableJSONNode.Add( dict, LEVEL_SCORES, levelScores  );
      MutableJSONNode.Add( dict, EVENT_LEVEL_SCORES, eventLevelScores );
      return dict;
    }

    /// <summary>
    /// The constructor leaves both treasure dictionaries null, so they must be assigned before the
    /// treasure getters or setters run.
    /// </summary>
    public Dictionary<int, int> treasureLevelStars
    {
      get; set;
    }
    public Dictionary<int, int> treasureLevelscore
    {
      get; set;
    }
  
    public int GetScore(int levelNum)
    {
      if (LevelType.IsEventLevel(levelNum)) {
        // Event levels are stored at their offset from EVENT_BASE_LEVEL, so level EVENT_BASE_LEVEL
        // + 2 reads eventLevelScores[2].
        return GetEventScore(levelNum - LevelType.EVENT_BASE_LEVEL);
      } else if (LevelType.IsTreasureLevel(levelNum)) {
        return GetTreasureScore(levelNum);
      } else {
        // Indices past the end of the list read as 0 rather than throwing.
        return (levelNum < levelScores.Count) ? levelScores[levelNum] : 0;
      }
    }

    protected int GetTreasureScore(int levelNum)
    {
      int score = 0;
      treasureLevelscore.TryGetValue(levelNum, out score);
      return score;
    }

    protected int GetTreasureStar(int levelNum)
    {
      int stars = 0;
      treasureLevelStars.TryGetValue(levelNum, out stars);
      return stars;
    }

    protected bool SetTreasureScore(int levelNum, int score)
    {
      int lastscore = 0;
      bool isnew = false;
      treasureLevelscore.TryGetValue(levelNum, out lastscore);
      if (score > lastscore) {
        isnew = true;
        treasureLevelscore[levelNum] = score;
      }
      return isnew;
    }

    protected bool SetTreasureStars(int levelNum, int stars)
    {
      int laststars = 0;
      bool isnew = false;
      treasureLevelStars.TryGetValue(levelNum, out laststars);
      if (stars > laststars) {
        isnew = true;
        treasureLevelStars[levelNum] = stars;
      }
      return isnew;
    }
    /// <summary>
    /// Returns the amount of scored points for a single level.
    /// </summary>
    public int GetScoreForLevel(int levelIndex)
    {
      return GetScore(levelIndex);
    }

    /// <summary>
    /// Checks wether a level is played and scored.
    /// </summary>
    /// <returns>true if the level is played and has a score, otherwise false</returns>
    public bool HasScoreForLevel(int levelIndex)
    {
      // A stored score of 0 counts as not played.
      return GetScore(levelIndex) > 0;
    }

  }
}
