/*
 * Holds the game's shared data models: config objects filled from JSON through Update(JSONNode),
 * per-round statistics, and small containers for call arguments and friend-selector settings. The
 * list classes (ThemeLevelList, TreasureBoxList, TutorialList) read a "content" array, build one
 * child object per entry with that child's own Update, and then answer lookups over the result.
 * ThemeLevelList sorts its themes by start level and lazily builds a map-to-theme cache on first
 * lookup. Tutorial tracks progress through a step index that starts before the first step.
 * TutorialStep also keeps per-column refill counters that persist across calls until its Reset
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;
using Alsanor.Utils;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Plain holder for one share reward: the configured reward, its State and counters, with no
    /// behavior of its own.
    /// </summary>
    public class ShareAward
    {
        public enum State
        {
            Finish,
            Avilable,
            No
        }

        public RewardConfig.RewardInfo award;
        public State state;
        public bool isDirty = false;   // 是否刷新了

        public int num = 0;       // 领取过的次数

        public int leftNum = 0;   // 返回前段的剩余次数   返回字段
    }

    /// <summary>
    /// Loose key/value bag; callers store values with AddArg and take each one out once with
    /// PopArg.
    /// </summary>
    public class CommonArgs : ICommonArgs
    {
        public Dictionary<string, object> args { get; set; }
        public CommonArgs()
        {
            this.Reset();
        }

        public void Reset()
        {
            this.args = new Dictionary<string, object>();
        }

        /// <summary>
        /// Uses the indexer rather than Add, so a repeated key replaces the earlier value instead
        /// of throwing.
        /// </summary>
        public void AddArg(string key, object value)
        {
            this.args[key] = value;
        }

        /// <summary>
        /// Removes the entry as it is read, so a second PopArg for the same key returns null. A
        /// missing key and a stored null value both come back as null and cannot be told apart.
        /// </summary>
        public object PopArg(string key)
        {
            if (this.args.ContainsKey(key))
            {
                object ret = this.args[key];
                this.args.Remove(key);
                return ret;
            }
            return null;
        }
    }

    /// <summary>
    /// Keeps the users of one level as a single comma-separated string; Count and UserList both
    /// split it on demand.
    /// </summary>
    public class LevelHelper
    {
        public int levelIndex { get; set; }
        public string users { get; set; }

        public LevelHelper()
        {
            users = string.Empty;
        }

        /// <summary>
        /// Counts the pieces after splitting, so "a,b" gives 2 and a trailing comma in "a,b," gives
        /// 3. The empty string set by the constructor still gives 1, because splitting it yields
        /// one empty element.
        /// </summary>
        public int Count()
        {
            string[] parts = users.Split(',');
            return parts.Length;
        }

        /// <summary>
        /// Returns a new list on every call, holding the same pieces as Count, empty strings
        /// included; changing the list does not change users.
        /// </summary>
        public List<string> UserList()
        {
            var tmp = new List<string>();
            string[] parts = users.Split(',');
            foreach (string part in parts)
            {
                tmp.Add(part);
            }
            return tmp;
        }
    }

    public class MFS : IMFS
    {
        public List<FacebookUser> ignoreUsers { get; set; }
        public string type { get; set; }
        public Dictionary<string, object> parameters { get; set; }
        public bool includeUsersPlayingGame { get; set; }

        public MFS()
        {
            this.Reset();
        }

        /// <summary>
        /// Replaces the collections with fresh instances instead of clearing them, so lists or
        /// dictionaries handed out earlier keep their contents. includeUsersPlayingGame goes back
        /// to true.
        /// </summary>
        public void Reset()
        {
            this.type = string.Empty;
            this.ignoreUsers = new List<FacebookUser>();
            this.parameters = new Dictionary<string, object>();
            this.includeUsersPlayingGame = true;
        }
    }

    public class Social : ISocial
    {
        public bool showPlayWithFriends { get; set; }

        public Social()
        {

        }
    }

    /// <summary>
    /// Collects counters and histories for one round; the constructor allocates the collections
    /// once, and Reset clears them in place for reuse.
    /// </summary>
    public class RoundStats : IRoundStats
    {
        public enum Result
        {
            Lost, Won, Quit
        }

        public int skillUseTime { get; set; }

        public int moves { get; set; }

        public int score { get; set; }

        public int companionUsed { get; set; }

        public int movesCompanionCharged { get; set; }

        public List<int> movesCompanionChargedHistory { get; set; }

        public int companionRequiredCharge { get; set; }

        public int companionTotalCharge { get; set; }

        public int extraMovesBought { get; set; }

        public int extraBoostBought { get; set; }

        public int objectiveItemsRequired { get; set; }

        public int objectiveItemsCollected { get; set; }
        public int singleMovesCreated { get; set; }

        public int doubleMovesCreated { get; set; }

        public int bulletsCreated { get; set; }

        public int bombsCreated { get; set; }

        public int rainbowsCreated { get; set; }

        public int supersMerged { get; set; }

        private int _amountCascades;

        /// <summary>
        /// The setter also raises amountCascadesMax whenever a larger value arrives, so the max
        /// follows the highest value ever assigned. For example, setting 3, then 5, then 2 leaves
        /// amountCascades at 2 and amountCascadesMax at 5.
        /// </summary>
        public int amountCascades
        {
            get { return this._amountCascades; }
            set
            {
                this._amountCascades = value;
                if (value > this.amountCascadesMax) {
                    amountCascadesMax = value;
                }
            }
        }

        // 最高消除次数
        public int amountCombo { get; set; }
        // 追踪每一局玩家连续消除的最大次数
        public int amountCascadesMax { get; set; }
        public List<int> cascadesHistory { get; set; }

        public List<int> possibleMovesHistory { get; set; }

        public Result result { get; set; }

        public IDictionary<string, int> itemsBought { get; set; }

        public IDictionary<BoostType, int> boostsUsed { get; set; }

        public IDictionary<BoostType, int> purchasedBoostsUsed { get; set; }

        public IDictionary<string, int> prestartItems { get; set; }
        public IDictionary<string, int> stageItems { get; set; }

        public int stars { get; set; }

        public int companionPrechargeHelpersAmount
        {
            get;
            set;
        }

        public int companionPrecharge
        {
            get;
            set;
        }

        /// <summary>
        /// The collections must exist before Reset runs, because Reset calls Clear on them and
        /// would throw a NullReferenceException on null fields.
        /// </summary>
        public RoundStats()
        {
            this.movesCompanionChargedHistory = new List<int>();
            this.itemsBought = new Dictionary<string, int>();
            this.cascadesHistory = new List<int>();
            this.possibleMovesHistory = new List<int>();
            this.boostsUsed = new Dictionary<BoostType, int>();
            this.purchasedBoostsUsed = new Dictionary<BoostType, int>();
            this.prestartItems = new Dictionary<string, int>();
            this.stageItems = new Dictionary<string, int>();
            this.Reset();
        }

        public void Reset()
        {
            this.skillUseTime = 0;
            this.moves = 0;
            this.companionUsed = 0;
            // Starts at -1, not 0, so "never charged" can be told apart from a charge on move 0.
            this.movesCompanionCharged = -1;
            this.movesCompanionChargedHistory.Clear();
            this.companionRequiredCharge = 0;
            this.companionTotalCharge = 0;
            this.extraMovesBought = 0;
            this.objectiveItemsRequired = 0;
            this.objectiveItemsCollected = 0;
            this.singleMovesCreated = 0;
            this.doubleMovesCreated = 0;
            this.bulletsCreated = 0;
            this.bombsCreated = 0;
            this.rainbowsCreated = 0;
            this.supersMerged = 0;
            // Assigning 0 here goes through the setter but cannot raise the max; the max is set to
            // 0 separately further down.
            this.amountCascades = 0;
            this.cascadesHistory.Clear();
            this.possibleMovesHistory.Clear();
            this.boostsUsed.Clear();
            this.purchasedBoostsUsed.Clear();
            this.result = Result.Lost;
            this.itemsBought.Clear();
            this.stars = 0;
            this.amountCascadesMax = 0;
            this.amountCombo = 0;
            this.stageItems.Clear();
        }

    }

    public class ThemeLevel : IThemeLevel, IUpdateable
    {
        public ThemeLevel()
        {

        }

        /// <summary>
        /// Reads one theme row from JSON; the properties have private setters, so this is the only
        /// place they are set. A missing require_stars defaults to 180, and the other numeric
        /// fields default to 0.
        /// </summary>
        public void Update(JSONNode data)
        {
            this.themeID = data.GetInt("theme_id", 0);
            this.requireStars = data.GetInt("require_stars",180);
            this.startLevel = data.GetInt("start_level", 0);
            this.endLevel = data.GetInt("end_level", 0);
            // "maps" is a comma-separated list of map IDs, and each piece is turned into an int
            // with the project's ToInt helper. The list is rebuilt from scratch on every Update.
            string[] allMaps = data.GetString("maps", null).Split(',');
            this.maps = new List<int>();
            for (int i = 0; i < allMaps.Length; i++)
            {
                this.maps.Add(allMaps[i].ToInt(0, true));
            }

            this.themeName = data.GetString("name", null);
            // The config stores a hide flag, so the value is inverted: any is_hide above 0 makes
            // the theme invisible, and a missing key leaves it visible.
            this.isVisible = (data.GetInt("is_hide", 0) > 0)?false:true;
            this.themeBg = data.GetString("theme_bg", null);
        }

        public int themeID
        {
            get;
            private set;
        }

        public int requireStars
        {
            get;
            private set;
        }

        public int startLevel
        {
            get;
            private set;
        }

        public int endLevel
        {
            get;
            private set;
        }

        public List<int> maps
        {
            get;
            private set;
        }

        public string themeName
        {
            get;
            private set;
        }

        public bool isVisible
        {
            get;
            private set;
        }

        public string themeBg
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Owns all theme configs, kept sorted by startLevel after Update, and answers lookups by
    /// level, theme ID and map ID.
    /// </summary>
    public class ThemeLevelList : IThemeLevelList, IUpdateable
    {
        private List<IThemeLevel> _themeLevels = new List<IThemeLevel>();
        /// <summary>
        /// Filled lazily by GetThemeByMapID the first time it runs while the dictionary is empty.
        /// Update does not touch it.
        /// </summary>
        private Dictionary<int, int> _mapIDToThemeID = new Dictionary<int, int>();  // 方便查找map 所在 theme

        public List<IThemeLevel> themeLevels
        {
            get
            {
                return _themeLevels;
            }
        }

        /// <summary>
        /// Scans every theme and keeps the last one whose startLevel is at or below level. Because
        /// Update sorts by startLevel, that is the theme with the highest start not above level.
        /// With starts 1, 31 and 61, level 45 gives the theme starting at 31, and level 0 gives
        /// null.
        /// </summary>
        public IThemeLevel getThemeByLevel(int level)
        {
            IThemeLevel ret = null;
            for (int i = 0; i < themeLevels.Count; i++)
            {
                IThemeLevel theme = themeLevels[i];
                if (level >= theme.startLevel)
                {
                    ret = theme;
                }
            }
            return ret;
        }

        /// <summary>
        /// Clears and rebuilds the list on each call, so a config reload replaces the old themes
        /// instead of adding to them.
        /// </summary>
        public void Update(JSONNode data)
        {
            themeLevels.Clear();
            var content = data.GetCollection("content");
            foreach (var configData in content)
            {
                var theme = new ThemeLevel();
                theme.Update(configData);
                themeLevels.Add(theme);
            }

            // The sort is what lets getThemeByLevel and GetThemeByLevelID rely on themes being in
            // ascending start order. List.Sort is not stable, so themes with equal startLevel may
            // end up in either order.
            themeLevels.Sort((IThemeLevel a, IThemeLevel b) =>
            {
                return a.startLevel.CompareTo(b.startLevel);
            });
        }

        /// <summary>
        /// 关卡level换算成对应的地图index
        /// </summary>
        /// <returns>The map index by level I.</returns>
        /// <param name="levelID">level.</param>
        public int GetMapIndexByLevelID(int levelID)
        {
            // Levels are 1-based and each map holds perMapLevelNumbs levels. With 15 per map,
            // levels 1 to 15 give index 0 and level 16 gives 1. Integer division truncates toward
            // zero, so only levels at or below -perMapLevelNumbs produce a negative result, which
            // the next line clamps to 0.
            int mapIndex = (levelID - 1) / ModelInstance.Instance.settings.perMapLevelNumbs;
            mapIndex = (mapIndex < 0) ? 0 : mapIndex;
            return mapIndex;
        }

        /// <summary>
        /// Gets the max map ID in all theme.
        /// </summary>
        /// <returns>The max map ID in all theme.</returns>
        public int GetMaxMapIDInAllTheme()
        {
            // Returns the largest map ID inside the theme with the highest themeID, not across all
            // themes. It returns a raw map ID, while GetMaxMapID multiplies by perMapLevelNumbs.
            IThemeLevel themeLevel = null;

            for (int i = _themeLevels.Count - 1; i >= 0; i--)
            {
                // The scan runs from the end and replaces only on a strictly larger themeID, so
                // among themes that share the top ID the one last in the list is kept.
                if (themeLevel == null || themeLevel.themeID < _themeLevels[i].themeID)
                {
                    themeLevel = _themeLevels[i];
                }
            }

            // Stays -1 if the chosen theme has no maps.
            int maxMapID = -1;
            for (int i = themeLevel.maps.Count - 1; i >= 0; i--)
            {
                if (maxMapID < themeLevel.maps[i])
                {
                    maxMapID = themeLevel.maps[i];
                }
            }
            return maxMapID;
        }

        /// <summary>
        /// Gets the max map ID by theme.
        /// </summary>
        /// <returns>The max map ID by theme.</returns>
        public int GetMaxMapID(int themeID)
        {
            // Finds the largest map ID of the given theme and converts it into a level count. Maps
            // 3, 4 and 5 with 15 levels per map give 75. A theme with no maps gives -1 times
            // perMapLevelNumbs.
            int maxMapID = -1;
            IThemeLevel themeLevel = this.getThemeByID(themeID);
            for (int i = themeLevel.maps.Count - 1; i >= 0; i--)
            {
                if (maxMapID < themeLevel.maps[i])
                {
                    maxMapID = themeLevel.maps[i];
                }
            }
            return maxMapID * ModelInstance.Instance.settings.perMapLevelNumbs;
        }

        /// <summary>
        /// 查找mapID 所在的theme  内部存储maps所属关系
        /// </summary>
        /// <returns>The theme by map I.</returns>
        /// <param name="mapID">Map I.</param>
        public IThemeLevel GetThemeByMapID(int mapID)
        {
            IThemeLevel ret = null;

            // The cache is built only while empty. After the first successful lookup, later calls
            // reuse it even if themes were reloaded in between.
            if (_mapIDToThemeID.Count == 0)
            {
                // Both loops run backwards and the first insert for an ID wins. If two themes list
                // the same map, the one later in the sorted list (higher startLevel) owns it, and
                // each further copy is only logged.
                for (int i = _themeLevels.Count - 1; i >= 0; i--)
                {
                    IThemeLevel themeLevel = _themeLevels[i];
                    for (int j = themeLevel.maps.Count - 1; j >= 0; j--)
                    {
                        int id = themeLevel.maps[j];
                        if (!_mapIDToThemeID.ContainsKey(id))
                        {
                            _mapIDToThemeID.Add(id, themeLevel.themeID);
                        }
                        else
                        {
                            calmefen.Log.Error("ThemeLevelList GetThemeByMapID error: has duplicate map id=" + id);
                        }
                    }
                }
            }

            // A map ID missing from the cache logs an error and returns null. So does a cached
            // theme ID that no longer matches any theme.
            int themID = 0;
            if (!_mapIDToThemeID.TryGetValue(mapID, out themID))
            {
                calmefen.Log.Error("ThemeLevelList GetThemeByMapID error: not find theme by map id=" + mapID);
            }
            else
            {
                ret = getThemeByID(themID);
                if (ret == null)
                {
                    calmefen.Log.Error("ThemeLevelList GetThemeByMapID error: not find theme by theme id=" + themID);
                }
            }

            return ret;
        }

        /// <summary>
        /// Goes through GetThemeByMapID, so a false result also writes an error log and may trigger
        /// the cache build.
        /// </summary>
        public bool ExistsMapID(int mapID)
        {
            return GetThemeByMapID(mapID) != null;
        }

        /// <summary>
        /// Linear search that returns the first theme with the given ID, or null.
        /// </summary>
        public IThemeLevel getThemeByID(int id)
        {
            for (int i = 0; i < themeLevels.Count; i++)
            {
                IThemeLevel theme = themeLevels[i];
                if (theme.themeID == id)
                {
                    return theme;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the theme by level I.
        /// </summary>
        /// <returns>The theme by level I.</returns>
        public IThemeLevel GetThemeByLevelID(int levelID)
        {
            // Resolves a level to the theme whose inclusive [startLevel, endLevel] range contains
            // it. An empty theme list logs an error and returns null before any other check runs.
            IThemeLevel ret = null;
            if (themeLevels.Count == 0)
            {
                calmefen.Log.Error("ThemeLevelList GetThemeByLevelID error: no theme config data");
                return ret;
            }
            // Treasure levels have no range of their own, so they are first mapped to the normal
            // level that unlocks them.
            if (LevelType.IsTreasureLevel(levelID))
            {
                levelID = TreasureConfig.GetUnlockLevelID(levelID);
            }
            // Zero or negative level IDs fall back to the first theme, which has the lowest
            // startLevel after sorting.
            if (levelID <= 0)
            {
                ret = themeLevels[0];
                return ret;
            }
            if (LevelType.IsTreasureLevel(levelID))
            {
                levelID = TreasureConfig.GetUnlockLevelID(levelID);
            }

            // Returns the first theme in sorted order whose range contains the level. A level that
            // falls in a gap between ranges, or beyond the last endLevel, gets null and an error
            // log.
            for (int i = 0; i < themeLevels.Count; i++)
            {
                IThemeLevel theme = themeLevels[i];
                if (levelID >= theme.startLevel && levelID <= theme.endLevel)
                {
                    ret = theme;
                    break;
                }
            }

            if (ret == null)
            {
                calmefen.Log.Error("ThemeLevelList GetThemeByLevelID error: not find map id by level id=" + levelID);
            }

            return ret;
        }
    }

    /// <summary>
    /// Accumulates frame time: each Update stores the latest delta and adds it to total. startTime
    /// is set independently and is never changed here.
    /// </summary>
    public class TimeTicker : ITimeTicker
    {
        public int startTime
        {
            get;
            set;
        }

        public float total
        {
            get;
            private set;
        }

        public float delta
        {
            get;
            private set;
        }

        /// <summary>
        /// total only grows through this method and is never reset, so reusing the ticker means
        /// continuing from the old sum.
        /// </summary>
        public void Update(float deltaTime)
        {
            this.delta = deltaTime;
            this.total += this.delta;
        }
    }

    public class TreasureBoxConfig : ITreasureBox, IUpdateable
    {
        public int id
        {
            get;
            set;
        }

        public int boxId
        {
            get;
            set;
        }

        public int weight
        {
            get;
            set;
        }

        public int repeat_gain
        {
            get;
            set;
        }

        public int rewardId
        {
            get;
            set;
        }

        /// <summary>
        /// Reads one reward row. Any missing key becomes 0, so a row without "weight" can never be
        /// picked by GetTreasure's weighted roll.
        /// </summary>
        public void Update(JSONNode data)
        {
            boxId = data.GetInt("boxid", 0);
            repeat_gain = data.GetInt("repeat_gain", 0);
            weight = data.GetInt("weight", 0);
            id = data.GetInt("id", 0);
            rewardId = data.GetInt("rewardid", 0);
        }
    }

    /// <summary>
    /// Groups treasure configs by boxId and then by entry id, and picks one entry from a box by
    /// weighted random choice.
    /// </summary>
    public class TreasureBoxList : ITreasureBoxList, IUpdateable
    {
        private Dictionary<int, Dictionary<int, ITreasureBox>> _treasureDic = new Dictionary<int, Dictionary<int, ITreasureBox>>();

        public Dictionary<int, Dictionary<int, ITreasureBox>> treasureDic
        {
            get
            {
                return _treasureDic;
            }
        }

        /// <summary>
        /// Does a weighted random pick among the box's entries that the player may still receive.
        /// gotIdDic maps entry id to how many times it was already granted and may be null, in
        /// which case every count is taken as 0.
        /// </summary>
        public ITreasureBox GetTreasure(int boxId, Dictionary<int, int> gotIdDic)
        {
            //修改逻辑：顺序遍历取一条数据改成随机
            List<ITreasureBox> totalDataList = new List<ITreasureBox>();
            // The indexer throws KeyNotFoundException if boxId was not loaded, so callers must
            // pass a box that exists in the config.
            var dic = treasureDic[boxId];
            ITreasureBox treasureBox = null;
            int nums = 0;
            int countWeight = 0;
            foreach (var id in dic.Keys)
            {
                treasureBox = dic[id];
                nums = 0;
                if (gotIdDic != null)
                {
                    gotIdDic.TryGetValue(treasureBox.id, out nums); //记录已获取次数
                }
                // An entry with a positive repeat_gain stays eligible only until its granted count
                // reaches that cap. A repeat_gain of 0 or less means no limit.
                if (treasureBox.repeat_gain > 0)
                {
                    if (nums < treasureBox.repeat_gain)
                    {
                        totalDataList.Add(treasureBox);
                        countWeight += treasureBox.weight;
                    }
                }
                else
                {
                    totalDataList.Add(treasureBox);
                    countWeight += treasureBox.weight;
                }
            }
            // The integer Range excludes its upper bound, so value lies in [0, countWeight). With
            // weights 10, 30 and 60 the total is 100; a roll of 35 passes the running sum 10,
            // stops at 40 because 40 > 35, and returns the second entry.
            int value = UnityEngine.Random.Range(0, countWeight);
            countWeight = 0;
            for (int i = 0; i < totalDataList.Count; i++)
            {
                treasureBox = totalDataList[i];
                countWeight += treasureBox.weight;
                if (countWeight > value)
                {
                    break;
                }
            }
            return treasureBox;
        }

        /// <summary>
        /// Clears all boxes before loading, so a reload drops entries that are missing from the new
        /// data.
        /// </summary>
        public void Update(JSONNode data)
        {
            treasureDic.Clear();
            var content = data.GetCollection("content");
            foreach (var theData in content)
            {
                var treasureBox = new TreasureBoxConfig();
                treasureBox.Update(theData);
                InitTreasureDic(treasureBox);
            }
        }

        /// <summary>
        /// Creates the inner dictionary on the first entry of a box. A later row with the same
        /// boxId and id overwrites the earlier one.
        /// </summary>
        private void InitTreasureDic(ITreasureBox treasureBox)
        {
            int boxId = treasureBox.boxId;
            if (treasureDic.ContainsKey(treasureBox.boxId))
            {
                treasureDic[boxId][treasureBox.id] = treasureBox;
            }
            else
            {
                treasureDic[boxId] = new Dictionary<int, ITreasureBox>();
                treasureDic[boxId][treasureBox.id] = treasureBox;
            }
        }
    }

    /// <summary>
    /// Holds one level's steps and a cursor into them. Reset moves the cursor before the first
    /// step, and IncrementStep advances it one step at a time.
    /// </summary>
    public class Tutorial : ITutorial, IUpdateable
    {
        private const int NO_STEP = -1;

        /// <summary>
        /// Set to NO_STEP by Reset, which Update calls. Before either runs it holds the int default
        /// of 0.
        /// </summary>
        private int _stepIndex;
        private List<TutorialStep> _steps = new List<TutorialStep>();

        public Tutorial()
        {

        }

        public bool isActive
        {
            get
            {
                // Active either before the first step (index NO_STEP) or while the index points at
                // a real step. It becomes false once IncrementStep moves past the last step, and
                // it is always false without steps.
                return this.hasSteps && (this.GetCurrentStep() != null || this._stepIndex == NO_STEP);
            }
        }

        public bool hasSteps
        {
            get
            {
                return this._steps.Count > 0;
            }
        }

        public int stepIndex
        {
            get
            {
                return this._stepIndex;
            }
        }

        public int currentMoveNum
        {
            get;
            set;
        }

        public int stepCount
        {
            get
            {
                return this._steps.Count;
            }
        }

        public bool touchToContinue
        {
            get
            {
                var currentStep = this.GetCurrentStep();
                if (currentStep != null)
                {
                    return currentStep.touchToContinue;
                }
                return false;
            }
        }

        /// <summary>
        /// Calls Reset before reloading the steps, so the cursor never points into the new list at
        /// a stale position.
        /// </summary>
        public void Update(JSONNode data)
        {
            this.Reset();
            this._steps.Clear();

            var steps = data.GetCollection("steps");

            foreach (var stepData in steps)
            {
                var step = new TutorialStep();
                step.Update(stepData);
                this._steps.Add(step);
            }
        }

        /// <summary>
        /// The first call after Reset moves from -1 to 0. The result is false once the index passes
        /// the last step, for example on the fourth call with three steps.
        /// </summary>
        public bool IncrementStep()
        {
            this._stepIndex++;
            return this._stepIndex < this._steps.Count;
        }

        public TutorialStep GetCurrentStep()
        {
            TutorialStep tutorialStep = null;
            // Gives null both before the first step and after the last one, so callers need
            // isActive or IsTutorialEnd to tell the two cases apart.
            if (this.hasSteps && this._stepIndex > NO_STEP && this._stepIndex < this._steps.Count)
            {
                tutorialStep = this._steps[this._stepIndex];
            }

            return tutorialStep;
        }

        public void Reset()
        {
            this._stepIndex = NO_STEP;
        }

        //判断引导是否结束
        public bool IsTutorialEnd()
        {
            // True only once the index has moved past the last step. A tutorial with no steps
            // reports ended even at NO_STEP, because -1 >= 0 is false but the check 0 >= 0 applies
            // only after one increment; before that it returns false.
            if (_stepIndex >= _steps.Count)
            {
                return true;
            }
            return false;
        }

    }

    /// <summary>
    /// Maps level names to tutorials. Unknown names get a shared empty tutorial, so callers never
    /// receive null.
    /// </summary>
    public class TutorialList : ITutorialList, IUpdateable
    {
        private ITutorial _noTutorial;
        private readonly IDictionary<string, ITutorial> _tutorials = new Dictionary<string, ITutorial>();

        public TutorialList()
        {
            // This fallback tutorial never gets Update and has no steps, so hasSteps and isActive
            // are always false for it.
            this._noTutorial = new Tutorial();
        }

        public void Update(JSONNode data)
        {
            this._tutorials.Clear();

            var levels = data.GetCollection("content");

            foreach (var levelData in levels)
            {
                var name = levelData.GetString("levelName", null);
				var tutorial = new Tutorial();
                tutorial.Update(levelData);

                // Indexer assignment, so a repeated levelName keeps the last entry in the data.
                this._tutorials[name] = tutorial;
            }
        }

        public ITutorial GetTutorial(string levelName)
        {
            ITutorial tutorial = null;

            this._tutorials.TryGetValue(levelName, out tutorial);

            // The same empty fallback instance is returned for every unknown level, so changing
            // its step index affects every later lookup that misses.
            return tutorial ?? this._noTutorial;
        }

    }

    /// <summary>
    /// One tutorial step read from JSON: display flags, highlight targets, a scripted board layout
    /// (types) and scripted refill colors consumed column by column.
    /// </summary>
    public class TutorialStep : IUpdateable
    {
        private const string SHOW_COMPANION_BAR = "showCompanionBar";
        private const string SHOW_BOOST_BAR = "showBoostBar";
        private const string SHOW_ARROW = "showArrow";
        private const string ARROW_POSITION = "arrowPosition";
        private const string COMPANION_CHARGE = "companionCharge";
        private const string COMPANION_POSITION = "companionPosition";
        private const string HUD_HIGHLIGHT = "hudHighlight";
        private const string SKILL_HIGHLIGHT = "skillHighlight";
        private const string SHIELD_INPUT = "shieldInput";
        private const string HELPING_HAND = "helpingHand";
        private const string TRACK_ID = "trackId";
        private const string TRACK_NAME = "trackName";
        private const string COMPANION_SWAP_COLOR = "companionSwapColor";
        private const string CHARACTER_STATE = "characterState";
        private const string DISABLED_ITEMS = "disabledItems";
        private const string HIGHLIGHT_BUTTON = "highlightButton";
        private const string HIGHLIGHT_PANEL = "highlightPanel";
        private const string SPECIAL_METHOD= "specialMethod";
        private const string DELAY = "delay";
        private const string INDEX_HAND = "handIndex";
        private const string TRANSPARENT = "transparent";

        /// <summary>
        /// Holds one counter per board column: how many refills GetRefillColor has already served
        /// for that column.
        /// </summary>
        private IList<int> _refillCounter = new List<int>();

        public TutorialStep()
        {
            this.helpingHand = new List<Vector2<int>>();
            this.disabledItems = new List<string>();
            // Update overwrites this with 0 when "trackId" is absent, so -1 only remains on a step
            // that was never updated.
            this.trackId = -1;
        }

        public string textKey
        {
            get;
            set;
        }

        public IList<JSONNode> types
        {
            private get;
            set;
        }

        public IList<JSONNode> refillColors
        {
            private get;
            set;
        }

        public bool touchToContinue
        {
            get;
            private set;
        }

        public bool showCompanionBar
        {
            get;
            private set;
        }

        public bool showBoostBar
        {
            get;
            private set;
        }

        public bool showArrow
        {
            get;
            private set;
        }

        public ArrowPostion arrowPosition
        {
            get;
            private set;
        }

        public float companionCharge
        {
            get;
            private set;
        }

        public float hudHighlight
        {
            get;
            private set;
        }

        public float skillHighlight
        {
            get;
            private set;
        }

        public float shieldInput
        {
            get;
            private set;
        }

        public IList<Vector2<int>> helpingHand
        {
            get;
            set;
        }

        public int trackId
        {
            get;
            set;
        }

        public string trackName
        {
            get;
            set;
        }

        public CharacterPosition companionPosition
        {
            get;
            set;
        }

        public int companionSwapColor
        {
            get;
            set;
        }

        public CharacterState characterState
        {
            get;
            set;
        }

        public List<string> disabledItems
        {
            get;
            set;
        }

        public string highlightButton
        {
            get;
            set;
        }

        public string highlightPanel
        {
            get;
            set;
        }

        public string specialMethod
        {
            get;
            set;
        }
        //手指的类型id
        public int handIndex
        {
            get;
            set;
        }
        //手指延时出现的时间
        public float delay
        {
            get;
            set;
        }
        public bool transparent
        {
            get;
            set;
        }

        /// <summary>
        /// Clears the per-column refill counters so the next GetRefillColor calls start again from
        /// the last refill row.
        /// </summary>
        public void Reset()
        {
            this._refillCounter.Clear();
        }

        /// <summary>
        /// Each missing key falls back to its own default. Notable ones are showBoostBar true,
        /// handIndex 1, companionSwapColor -1, arrowPosition None, companionPosition bottom and
        /// characterState idle_75.
        /// </summary>
        public void Update(JSONNode data)
        {
            this.textKey = data.GetString("text", null);
            this.types = data.GetCollection("types");
            this.refillColors = data.GetCollection("refill");
            this.touchToContinue = data.GetBoolean("touchToContinue", false);
            this.showCompanionBar = data.GetBoolean(SHOW_COMPANION_BAR, false);
            this.showBoostBar = data.GetBoolean(SHOW_BOOST_BAR, true);
            this.showArrow = data.GetBoolean(SHOW_ARROW, false);
            this.arrowPosition = data.HasKey(ARROW_POSITION) ? EnumUtils.ParseEnum<ArrowPostion>(data.GetString(ARROW_POSITION, null)) : ArrowPostion.None;
            this.companionCharge = data.GetFloat(COMPANION_CHARGE, 0);
            this.hudHighlight = data.GetFloat(HUD_HIGHLIGHT, 0);
            this.skillHighlight = data.GetFloat(SKILL_HIGHLIGHT, 0);
            this.shieldInput = data.GetFloat(SHIELD_INPUT, 0);
            this.companionPosition = data.HasKey(COMPANION_POSITION) ? EnumUtils.ParseEnum<CharacterPosition>(data.GetString(COMPANION_POSITION, null)) : CharacterPosition.bottom;
            this.companionSwapColor = data.GetInt(COMPANION_SWAP_COLOR, -1);
            this.characterState = data.HasKey(CHARACTER_STATE) ? EnumUtils.ParseEnum<CharacterState>(data.GetString(CHARACTER_STATE, null)) : CharacterState.idle_75;
            this.highlightButton = data.GetString(HIGHLIGHT_BUTTON, null);
            this.highlightPanel = data.GetString(HIGHLIGHT_PANEL, null);
            this.delay = data.GetFloat(DELAY, 0);
            this.specialMethod = data.GetString(SPECIAL_METHOD, null);
            this.handIndex = data.GetInt(INDEX_HAND, 1);
            this.transparent = data.GetBoolean(TRANSPARENT, false);

            // Both lists are cleared before refilling, so updating the same step again replaces
            // the entries instead of appending to them.
            this.helpingHand.Clear();
            JSONArray helpingHandData = data.GetCollection(HELPING_HAND);
            if (helpingHandData != null)
            {
                for (int i = 0, length = helpingHandData.Count; i < length; i++)
                {
                    JSONNode requestData = helpingHandData[i];
                    Vector2<int> position = new Vector2<int>()
                    {
                        x = requestData.GetInt("x", 0),
                        y = requestData.GetInt("y", 0)
                    };
                    this.helpingHand.Add(position);
                }
            }

            this.trackId = data.GetInt(TRACK_ID, 0);
            this.trackName = data.GetString(TRACK_NAME, null);

            this.disabledItems.Clear();
            JSONArray arr = data.GetCollection(DISABLED_ITEMS);
            if (arr != null)
            {
                foreach (var item in arr)
                {
                    this.disabledItems.Add(item.AsString());
                }
            }
        }

        /// <summary>
        /// types holds one string per board row, indexed by y, with one character per column,
        /// indexed by x; the result is that single character as a string. A size mismatch is
        /// logged, but the indexing that follows still runs.
        /// </summary>
        public string GetItemType(int x, int y)
        {
            if (y >= this.types.Count)
            {
                calmefen.Log.Error("TutorialStep GetItemType erorr: \u0008\u0008新手引导地图高与实际游戏高不一致");
            }
            var type = this.types[y].AsString();
            if (x >= type.Length)
            {
                calmefen.Log.Error("TutorialStep GetItemType erorr: \u0008\u0008新手引导地图宽与实际游戏宽不一致");
            }
            return type.Substring(x, 1);
        }

        /// <summary>
        /// Returns the scripted color for the next refill in column x. Repeated calls for the same
        /// column walk the refill rows from the last row upward. The second parameter is not read.
        /// </summary>
        public string GetRefillColor(int x, int ydd)
        {
            string ret = null;
            // Grows the counter list on demand so any column index gets its own counter starting
            // at 0.
            for (int i = _refillCounter.Count; i <= x; i++)
            {
                _refillCounter.Add(0);
            }
            //y记录是第几次连续补第x列
            int y = ++_refillCounter[x];
            // With 3 refill rows, the first call for a column reads row 2, the second reads row 1,
            // the third reads row 0, and the fourth gets index -1 and returns null. The counter
            // still increases even when no color is returned.
            int index = this.refillColors.Count - y;
            if (index > -1 && this.refillColors.Count > 0 && index < this.refillColors.Count)
            {
                try
                {
                    string color = refillColors[index].AsString();
                    ret = color.Substring(x, 1);
                    // A "-" in the row marks a column with no scripted color for that refill.
                    ret = (ret == "-") ? null : ret;
                }
                catch (Exception)
                {

                    // Substring throws if the row is shorter than x + 1; that case is treated as
                    // having no scripted color.
                    return null;
                }

            }

            return ret;
        }
    }
}
