/*
 * Exports every level except the first list entry into JSON files under the project's
 * Resources/Configuration folder. Levels are sorted by number and split by type. Normal, mini and
 * event (activity plus treasure) levels fill files of 240 each in order, while test levels go into
 * files chosen by their number range. Afterwards, configured test level files that received no
 * levels in this run are deleted. Each file holds a content object keyed by level number.
 */
namespace Alsanor.Hex4
{
    using System.IO;
    using System.Collections.Generic;
    using strange.extensions.command.impl;
    using Services;

    public class WriteLevelsToDisk : Command
    {
        private const int LEVEL_NUMBER_FOR_EACH_UNIT = 240;
        private const int TEST_LEVEL_NUMBER_FOR_EACH_UNIT = 5000;

        [Inject]
        public ILevelList levelList { get; set; }

        public override void Execute()
        {

            // The list is copied, so removing and sorting leave levelList's own order untouched.
            // The first entry is left out of the export, and an empty list would make RemoveAt
            // throw.
            List<ILevel> levels = new List<ILevel>(levelList.levels);
            levels.RemoveAt(0);
            levels.Sort(delegate (ILevel a, ILevel b) { return a.levelNum.CompareTo(b.levelNum); });

            List<ILevel> normalLevels = new List<ILevel>();
            List<ILevel> miniLevels = new List<ILevel>();
            List<ILevel> eventLevels = new List<ILevel>();
            Dictionary<int, List<ILevel>> testLevels = new Dictionary<int, List<ILevel>>();

            ILevel level;
            string unitFolder = "/Resources/Configuration/";
            int normalLevelUnitIndex = 0;
            int miniLevelUnitIndex = 0;
            int eventLevelUnitIndex = 0;

            for (int i = 0; i < levels.Count; i++)
            {
                level = levels[i];
                LevelType.TypeID type = LevelType.GetLevelType(level.levelNum);
                if (type == LevelType.TypeID.Normal)
                {
                    // A batch is written only when a 241st level arrives. For example, 500 normal
                    // levels give normal_level_1 and normal_level_2 with 240 each here, and
                    // normal_level_3 with 20 after the loop.
                    if (normalLevels.Count == LEVEL_NUMBER_FOR_EACH_UNIT)
                    {
                        normalLevelUnitIndex++;
                        SaveLevels(unitFolder + "normal_level_" + normalLevelUnitIndex, normalLevels);
                        normalLevels.Clear();
                    }
                    normalLevels.Add(level);
                }
                else if (type == LevelType.TypeID.Mini)
                {
                    if (miniLevels.Count == LEVEL_NUMBER_FOR_EACH_UNIT)
                    {
                        miniLevelUnitIndex++;
                        SaveLevels(unitFolder + "mini_level_" + miniLevelUnitIndex, miniLevels);
                        miniLevels.Clear();
                    }
                    miniLevels.Add(level);
                }
                else if (type == LevelType.TypeID.Activity || type == LevelType.TypeID.Treasure)
                {
                    if (eventLevels.Count == LEVEL_NUMBER_FOR_EACH_UNIT)
                    {
                        eventLevelUnitIndex++;
                        SaveLevels(unitFolder + "event_level_" + eventLevelUnitIndex, eventLevels);
                        eventLevels.Clear();
                    }
                    eventLevels.Add(level);
                }
                else if (type == LevelType.TypeID.Test)
                {
                    // Test files group levels in ranges of 5000 from the test base. A level 7200
                    // above the base gives 7200/5000 + 1 = 2, so it goes to test_level_2.
                    int index = (level.levelNum - LevelType.TEST_BASE_LEVEL_START) / TEST_LEVEL_NUMBER_FOR_EACH_UNIT + 1;
                    if (!testLevels.ContainsKey(index))
                    {
                        testLevels.Add(index, new List<ILevel>());
                    }
                    testLevels[index].Add(level);
                }

            }

            // Flush the partial last batch of each type; a type with no levels writes no file.
            if (normalLevels.Count > 0)
            {
                normalLevelUnitIndex++;
                SaveLevels(unitFolder + "normal_level_" + normalLevelUnitIndex, normalLevels);
                normalLevels.Clear();
            }
            if (miniLevels.Count > 0)
            {
                miniLevelUnitIndex++;
                SaveLevels(unitFolder + "mini_level_" + miniLevelUnitIndex, miniLevels);
                miniLevels.Clear();
            }
            if (eventLevels.Count > 0)
            {
                eventLevelUnitIndex++;
                SaveLevels(unitFolder + "event_level_" + eventLevelUnitIndex, eventLevels);
                eventLevels.Clear();
            }

            if (testLevels.Count > 0)
            {
                foreach (var val in testLevels)
                {
                    SaveLevels(unitFolder + "test_level_" + val.Key, val.Value);
                }
            }

            // Runs after the writes so it sees every index saved in this run.
            DeleteUnuseTestLevelsJson(testLevels);

            testLevels.Clear();
        }

        private void DeleteUnuseTestLevelsJson(Dictionary<int, List<ILevel>> saveTestLevels)
        {
            string loadFileFolder = "Configuration";
            for (int i = 0; i < ConfigId.TEST_LEVELS.Length; i++)
            {
                string key = ConfigId.TEST_LEVELS[i];
                string loadFile = calmefen.Base.FileHelper.ContactPath(loadFileFolder, key);
                bool exist = calmefen.ResourcesEx.ExistsResourcesOrLocal(loadFile);
                if (exist)
                {
                    // The config key without its test_level_ prefix gives the index to compare
                    // against the saved ones. A file whose index received no levels is deleted
                    // from the Resources folder under Assets.
                    int index = ExtensionString.ToInt(ExtensionString.Remove(key, "test_level_"), 0, true);
                    if (!saveTestLevels.ContainsKey(index))
                    {
                        string path = calmefen.Base.FileHelper.ContactPath(UnityEngine.Application.dataPath, "Resources/" + loadFile + ".json");
                        calmefen.Base.FileHelper.DeleteByUserPath(path);
                    }
                }
            }
        }

        private void SaveLevels(string path, List<ILevel> list)
        {
            var jsonDictionary =  Serialize(list);
            SaveFile(path + ".json", jsonDictionary);
        }

        private void SaveFile(string path, IDictionary<string, object> dict)
        {
            // Serialised with LitJson, then passed through its formatter before writing.
            string json = LitJson.JsonMapper.ToJson(dict, false);
            json = LitJson.JsonFormatter.FormatJson(json);
            // path starts with a slash, so it appends directly to Application.dataPath.
            File.WriteAllText(UnityEngine.Application.dataPath + path, json);
        }

        private IDictionary<string, object> Serialize(List<ILevel> unit_levels)
        {
            return new Dictionary<string, object>
            {
                {"content", GetLevelData(unit_levels)}
            };
        }
        
        private IDictionary<string, object> GetLevelData(List<ILevel> unit_levels)
        {
            // Keys are level numbers as strings, so the sorted dictionary orders them as text:
            // "1000" comes before "999".
            var levels = new SortedDictionary<string, object>();
            
            for (int i = 0, imax = unit_levels.Count; i < imax; i++)
            {
                var l = unit_levels[i];
                var levelNum = l.levelNum;
                var levelData = l.Serialize();
                levels[levelNum.ToString()] = levelData;
            }
            
            return levels;
        }
    }
}
