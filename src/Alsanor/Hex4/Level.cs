/*
 * Models one level: scalar settings, goal and spawn tables, and a layered board stored as named
 * character grids (layer id to grid id to LevelMatrix). The constructor builds an editable default
 * board through SetToLayer. Update resets everything through SetDefaults before reading JSON, so
 * data from an earlier load never mixes with new data. Serialize writes the same keys Update
 * reads, with enums as their integer values, and Clone relies on that round trip. Board cells go
 * through FindMatrix, which gives null for a missing grid; GetMatrix turns that into a blank grid
 * without storing it, while SetToLayer creates and stores one.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One level definition as stored in the level units
    /// ({"content": {"&lt;levelNum&gt;": &lt;level&gt;}}). Item, companion and colour ids are written as
    /// their enum numbers; the board is kept under "layouts" as layer -> grid -> row strings.
    /// </summary>
    public class Level : ILevel
    {
        /// <summary>
        /// These keys are shared by Update and Serialize; changing one affects both reading and
        /// writing of stored levels.
        /// </summary>
        private const string ID = "id";
        private const string NAME = "name";
        private const string LEVEL_NUM = "levelNum";
        private const string WIDTH = "width";
        private const string HEIGHT = "height";
        private const string MAX_MOVES = "maxMoves";
        private const string MOVES_OVER = "movesOver";
        private const string BOSS_NAME = "bossName";
        private const string SPAWNING_SET_NAME = "spawningSetName";
        private const string COMPANION_TYPE = "companionType";
        private const string COMPANION_REQUIRED_CHARGE = "companionRequiredCharge";
        private const string SUPER_MERGING_ENABLED = "superMergingEnabled";
        private const string ACS_MIN = "acsMin";
        private const string ACS_MAX = "acsMax";
        private const string MIN_SCORE_WINNING_CONDITION = "minScoreWinningCondition";
        private const string STAR_THRESHOLDS = "starThresholds";
        private const string PREVENT_ITEMS = "preventItems";
        private const string ENSURE_ITEMS = "ensureItems";
        private const string TYPE_WINNING_CONDITIONS = "typeWinningConditions";
        private const string SKILL_WINNING_CONDITIONS = "skillWinningConditions";
        private const string COLOR_WINNING_CONDITIONS = "colorWinningConditions";
        private const string COLORS = "colors";
        private const string AMOUNT = "amount";
        private const string COLOR_SPAWN_PERCENTAGES = "colorSpawnPercentages";
        private const string COLOR_SPAWNING_ORDER = "colorSpawningOrder";
        private const string ITEM_SPAWN_PERCENTAGES = "itemSpawnPercentages";
        private const string ITEM_SPAWN_MIN = "itemSpawnMin";
        private const string ITEM_SPAWN_MAX = "itemSpawnMax";
        private const string ITEM_TOTAL_SPAWN_MIN = "itemTotalSpawnMin";
        private const string ITEM_TOTAL_SPAWN_MAX = "itemTotalSpawnMax";
        private const string LAYOUTS = "layouts";

        /// <summary>
        /// Used only by the constructor; Update falls back to 0 for missing sizes and moves
        /// instead.
        /// </summary>
        private const int DEFAULT_WIDTH = 7;
        private const int DEFAULT_HEIGHT = 9;
        private const int DEFAULT_MAX_MOVES = 20;
        private const int DEFAULT_COMPANION_REQUIRED_CHARGE = 20;
        /// <summary>
        /// Given to each colour in colors.allColors by the constructor.
        /// </summary>
        private const int DEFAULT_COLOR_PERCENTAGE = 16;

        /// <summary>
        /// Refill type names of the level spawn tables ("Key_&lt;colour&gt;", "Dirt_&lt;hitpoints&gt;",
        /// "CannonGem", "Question") mapped to the component RefillGemHelper counts them by on the
        /// board; the components are the ones ItemFactory gives those items.
        /// </summary>
        public static readonly IDictionary<string, int> ItemType_CID_Map = CreateItemTypeCIdMap();

        /// <summary>
        /// These dependencies are kept so that Clone can build its copy with the same ones.
        /// </summary>
        private readonly ISettings _settings;
        private readonly IGameConfig _gameConfig;
        private readonly IColors _colors;

        /// <summary>
        /// Outer key is the layer id ("fields", "items", "covers" in the default board), inner key
        /// the grid id ("types", "colors"). SetDefaults replaces this instance.
        /// </summary>
        private Dictionary<string, Dictionary<string, LevelMatrix>> _layouts = new Dictionary<string, Dictionary<string, LevelMatrix>>();

        /// <summary>
        /// A new level is a playable default: a row of spawning fields on top of a board of
        /// random normal gems, S_ReplaceBomb as companion and every colour spawning.
        /// </summary>
        public Level(ISettings settings, IGameConfig gameConfig, IColors colors)
        {
            _settings = settings;
            _gameConfig = gameConfig;
            _colors = colors;

            // SetDefaults must come first: it creates the collections the loops below fill, and
            // without it colorSpawnPercentages and colorSpawningOrder would be null.
            SetDefaults();

            // Width and height must be set before the board loop, because SetToLayer sizes each
            // new grid from them.
            width = DEFAULT_WIDTH;
            height = DEFAULT_HEIGHT;
            maxMoves = DEFAULT_MAX_MOVES;
            companionRequiredCharge = DEFAULT_COMPANION_REQUIRED_CHARGE;
            // Every colour gets the same percentage and joins the spawning order in allColors
            // order.
            foreach (ColorId colorId in colors.allColors)
            {
                colorSpawnPercentages[colorId] = DEFAULT_COLOR_PERCENTAGE;
                colorSpawningOrder.Add(colorId);
            }
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Only row y = 0 gets the spawner values. For the default 7 by 9 board that is
                    // 7 spawner cells and 56 board cells in each of the four grids.
                    bool spawner = y == 0;
                    SetToLayer("fields", "types", x, y, spawner ? "A" : "O");
                    SetToLayer("items", "types", x, y, spawner ? "o" : "*");
                    SetToLayer("items", "colors", x, y, spawner ? "-" : "?");
                    SetToLayer("covers", "types", x, y, "-");
                }
            }
        }

        public string id { get; set; }
        public string name { get; set; }
        public int levelNum { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int maxMoves { get; set; }
        public string bossName { get; set; }
        public string spawningSetName { get; set; }
        public CompanionTypeId companionType { get; set; }
        public int companionRequiredCharge { get; set; }
        public bool superMergingEnabled { get; set; }

        /// <summary>
        /// SetDefaults assigns new collections, so a reference taken before Update still points at
        /// the old contents afterwards.
        /// </summary>
        public IList<ItemTypeId> preventItems { get; set; }
        public IDictionary<ItemTypeId, int> ensureItems { get; set; }
        public IList<int> starThresholds { get; set; }
        public IDictionary<ItemTypeId, int> typeWinningConditions { get; set; }
        public Dictionary<CompanionTypeId, int> skillWinningConditions { get; set; }
        public IList<ColorWinningCondition> colorWinningConditions { get; set; }
        public IDictionary<ColorId, int> colorSpawnPercentages { get; set; }
        public IDictionary<string, int> itemSpawnPercentages { get; set; }
        public IDictionary<string, int> itemSpawnMin { get; set; }
        public IDictionary<string, int> itemSpawnMax { get; set; }
        public IDictionary<string, int> itemTotalSpawnMin { get; set; }
        public IDictionary<string, int> itemTotalSpawnMax { get; set; }
        public List<ColorId> colorSpawningOrder { get; set; }

        public int minScoreWinningCondition { get; set; }
        public bool movesOver { get; set; }
        public int acsMin { get; set; }
        public int acsMax { get; set; }

        /// <summary>
        /// A boss needs both a name ("0" means none, as the editor writes it) and a '$' cell on
        /// the items grid.
        /// </summary>
        public bool hasBoss
        {
            get
            {
                // The name checks come first; when there is no items "types" grid, GetMatrix
                // supplies a blank one whose count is 0, so the result is false.
                return !string.IsNullOrEmpty(bossName) && bossName != "0" && GetMatrix("items", "types").GetCountOf('$') > 0;
            }
        }

        /// <summary>
        /// Every member is taken from data; missing keys fall back to the defaults of an empty
        /// level (no board, no goals).
        /// </summary>
        public void Update(JSONNode data)
        {
            // The reset gives absent keys their empty values and new collections, so the list
            // reads below append to fresh lists rather than old contents.
            SetDefaults();

            id = data.GetString(ID, string.Empty);
            name = data.GetString(NAME, string.Empty);
            levelNum = data.GetInt(LEVEL_NUM, 0);
            width = data.GetInt(WIDTH, 0);
            height = data.GetInt(HEIGHT, 0);
            maxMoves = data.GetInt(MAX_MOVES, 0);
            movesOver = data.GetBoolean(MOVES_OVER, false);
            bossName = data.GetString(BOSS_NAME, string.Empty);
            spawningSetName = data.GetString(SPAWNING_SET_NAME, string.Empty);
            // A missing key gives null, which ParseEnum turns into S_ReplaceBomb.
            companionType = ParseEnum(data.GetString(COMPANION_TYPE, null), CompanionTypeId.S_ReplaceBomb);
            companionRequiredCharge = data.GetInt(COMPANION_REQUIRED_CHARGE, 0);
            superMergingEnabled = data.GetBoolean(SUPER_MERGING_ENABLED, false);
            acsMin = data.GetInt(ACS_MIN, 0);
            acsMax = data.GetInt(ACS_MAX, 0);
            minScoreWinningCondition = data.GetInt(MIN_SCORE_WINNING_CONDITION, 0);

            // Without the key, the default three zeros stay, and GetStarsForScore then gives 3
            // stars for any score of 0 or more.
            JSONArray thresholds = data.GetCollection(STAR_THRESHOLDS, null);
            if (thresholds != null)
            {
                // Clear removes the three default zeros first; without it, [1000, 3000, 6000]
                // would become six thresholds, three of them 0.
                starThresholds.Clear();
                foreach (JSONNode node in thresholds)
                {
                    starThresholds.Add(node.AsInt());
                }
            }

            // Entries that do not parse as the enum are dropped without notice; list order follows
            // the JSON order.
            ReadEnumList(data, PREVENT_ITEMS, preventItems);
            ReadEnumList(data, COLOR_SPAWNING_ORDER, colorSpawningOrder);
            // Each key string is parsed to the enum and each value read as an int (0 if not
            // readable); keys that do not parse are skipped.
            ReadEnumDictionary(data, ENSURE_ITEMS, ensureItems);
            ReadEnumDictionary(data, TYPE_WINNING_CONDITIONS, typeWinningConditions);
            ReadEnumDictionary(data, SKILL_WINNING_CONDITIONS, skillWinningConditions);
            ReadEnumDictionary(data, COLOR_SPAWN_PERCENTAGES, colorSpawnPercentages);
            // String-keyed tables keep their keys exactly as written.
            ReadDictionary(data, ITEM_SPAWN_PERCENTAGES, itemSpawnPercentages);
            ReadDictionary(data, ITEM_SPAWN_MIN, itemSpawnMin);
            ReadDictionary(data, ITEM_SPAWN_MAX, itemSpawnMax);
            ReadDictionary(data, ITEM_TOTAL_SPAWN_MIN, itemTotalSpawnMin);
            ReadDictionary(data, ITEM_TOTAL_SPAWN_MAX, itemTotalSpawnMax);

            // Each condition gets its own colour list; a missing amount gives 0.
            JSONArray conditions = data.GetCollection(COLOR_WINNING_CONDITIONS, null);
            if (conditions != null)
            {
                foreach (JSONNode node in conditions)
                {
                    var condition = new ColorWinningCondition();
                    condition.colors = new List<ColorId>();
                    condition.amount = node.GetInt(AMOUNT, 0);
                    ReadEnumList(node, COLORS, condition.colors);
                    colorWinningConditions.Add(condition);
                }
            }

            // Layers that are not objects and grids that are not arrays are skipped, so a
            // malformed layout loads partially instead of failing.
            JSONObject layouts = data.GetDictionary(LAYOUTS, null);
            if (layouts != null)
            {
                foreach (string layerId in layouts.Keys)
                {
                    JSONObject layer = layouts.GetDictionary(layerId, null);
                    if (layer == null)
                    {
                        continue;
                    }
                    var matrices = new Dictionary<string, LevelMatrix>();
                    foreach (string typeId in layer.Keys)
                    {
                        JSONArray rows = layer.GetCollection(typeId, null);
                        if (rows == null)
                        {
                            continue;
                        }
                        var lines = new List<string>();
                        foreach (JSONNode row in rows)
                        {
                            // A row that yields no string becomes an empty line, so the matrix
                            // still receives one line per JSON row.
                            lines.Add(row.AsString() ?? string.Empty);
                        }
                        matrices[typeId] = new LevelMatrix(lines);
                    }
                    // A repeated layer id replaces the earlier grids for that layer.
                    _layouts[layerId] = matrices;
                }
            }
        }

        /// <summary>
        /// The cell as a one-character string, or null when the layer, the grid or the cell does
        /// not exist.
        /// </summary>
        public string GetFromLayer(string layerId, string typeId, int x, int y)
        {
            LevelMatrix matrix = FindMatrix(layerId, typeId);
            // The bounds check comes before Get, so out-of-range coordinates give null instead of
            // reaching the matrix.
            if (matrix == null || !matrix.Contains(x, y))
            {
                return null;
            }
            return matrix.Get(x, y).ToString();
        }

        /// <summary>
        /// Creates the layer and grid when missing; an empty value clears the cell to '-'.
        /// </summary>
        public void SetToLayer(string layerId, string typeId, int x, int y, string value)
        {
            Dictionary<string, LevelMatrix> layer;
            if (!_layouts.TryGetValue(layerId, out layer))
            {
                layer = new Dictionary<string, LevelMatrix>();
                _layouts[layerId] = layer;
            }
            LevelMatrix matrix;
            if (!layer.TryGetValue(typeId, out matrix))
            {
                // A grid created here takes the level's current width and height, so those must be
                // set before the first write to a new grid.
                matrix = new LevelMatrix(width, height);
                layer[typeId] = matrix;
            }
            // Only the first character is stored: "AB" stores 'A'.
            matrix.Set(x, y, string.IsNullOrEmpty(value) ? LevelMatrix.EMPTY : value[0]);
        }

        public bool IsObjectiveType(ItemTypeId typeId)
        {
            // Only the key counts, so a condition with an amount of 0 still makes its type an
            // objective.
            return typeWinningConditions.ContainsKey(typeId);
        }

        /// <summary>
        /// A missing grid comes back as a blank width x height grid that is not kept in the level.
        /// </summary>
        public LevelMatrix GetMatrix(string layerId, string typeId)
        {
            // Writes to the returned blank grid are lost; use SetToLayer to add a grid to the
            // level.
            return FindMatrix(layerId, typeId) ?? new LevelMatrix(width, height);
        }

        public ILevel Clone()
        {
            // The constructor's default board is thrown away by Update, which resets everything
            // before reading.
            var copy = new Level(_settings, _gameConfig, _colors);
            // Going through text means the copy shares no collections or grids with this level.
            copy.Update(JSON.Deserialize(JSON.Serialize(Serialize())));
            return copy;
        }

        /// <summary>
        /// Plain dictionaries, lists, strings, ints and bools only, so LitJson and the game's JSON
        /// writer both can write it; Update reads it back into the same level.
        /// </summary>
        public IDictionary<string, object> Serialize()
        {
            var data = new Dictionary<string, object>();
            data[ID] = id;
            data[NAME] = name;
            data[LEVEL_NUM] = levelNum;
            data[WIDTH] = width;
            data[HEIGHT] = height;
            data[MAX_MOVES] = maxMoves;
            data[MOVES_OVER] = movesOver;
            data[BOSS_NAME] = bossName;
            data[SPAWNING_SET_NAME] = spawningSetName;
            // Enums are written as their numbers, which the readers below parse back.
            data[COMPANION_TYPE] = (int)companionType;
            data[COMPANION_REQUIRED_CHARGE] = companionRequiredCharge;
            data[SUPER_MERGING_ENABLED] = superMergingEnabled;
            data[ACS_MIN] = acsMin;
            data[ACS_MAX] = acsMax;
            data[MIN_SCORE_WINNING_CONDITION] = minScoreWinningCondition;
            // Collections are copied, so the returned data does not share instances with the
            // level.
            data[STAR_THRESHOLDS] = new List<int>(starThresholds);
            data[PREVENT_ITEMS] = EnumList(preventItems);
            data[ENSURE_ITEMS] = EnumDictionary(ensureItems);
            data[TYPE_WINNING_CONDITIONS] = EnumDictionary(typeWinningConditions);
            data[SKILL_WINNING_CONDITIONS] = EnumDictionary(skillWinningConditions);

            var conditions = new List<object>();
            foreach (ColorWinningCondition condition in colorWinningConditions)
            {
                var entry = new Dictionary<string, object>();
                // A condition with null colours is written as an empty list.
                entry[COLORS] = EnumList(condition.colors ?? new List<ColorId>());
                entry[AMOUNT] = condition.amount;
                conditions.Add(entry);
            }
            data[COLOR_WINNING_CONDITIONS] = conditions;

            data[COLOR_SPAWN_PERCENTAGES] = EnumDictionary(colorSpawnPercentages);
            data[COLOR_SPAWNING_ORDER] = EnumList(colorSpawningOrder);
            data[ITEM_SPAWN_PERCENTAGES] = new Dictionary<string, int>(itemSpawnPercentages);
            data[ITEM_SPAWN_MIN] = new Dictionary<string, int>(itemSpawnMin);
            data[ITEM_SPAWN_MAX] = new Dictionary<string, int>(itemSpawnMax);
            data[ITEM_TOTAL_SPAWN_MIN] = new Dictionary<string, int>(itemTotalSpawnMin);
            data[ITEM_TOTAL_SPAWN_MAX] = new Dictionary<string, int>(itemTotalSpawnMax);

            var layouts = new Dictionary<string, object>();
            foreach (KeyValuePair<string, Dictionary<string, LevelMatrix>> layer in _layouts)
            {
                var matrices = new Dictionary<string, object>();
                foreach (KeyValuePair<string, LevelMatrix> matrix in layer.Value)
                {
                    // Each grid is written as its rows, the same shape Update reads back into
                    // LevelMatrix.
                    matrices[matrix.Key] = matrix.Value.ToRows();
                }
                layouts[layer.Key] = matrices;
            }
            data[LAYOUTS] = layouts;

            return data;
        }

        /// <summary>
        /// Counts the thresholds reached; thresholds 1000, 3000, 6000 and a score of 3500 give 2.
        /// </summary>
        public int GetStarsForScore(int score)
        {
            int stars = 0;
            // Counts every threshold reached instead of stopping at the first missed one, so order
            // does not matter: thresholds 3000, 1000, 6000 and a score of 2000 still give 1.
            for (int i = 0; i < starThresholds.Count; i++)
            {
                if (score >= starThresholds[i])
                {
                    stars++;
                }
            }
            return stars;
        }

        private void SetDefaults()
        {
            // Called by the constructor and by Update; it fixes the values any missing JSON key
            // ends up with.
            id = string.Empty;
            name = string.Empty;
            levelNum = 0;
            width = 0;
            height = 0;
            maxMoves = 0;
            movesOver = false;
            bossName = string.Empty;
            spawningSetName = string.Empty;
            companionType = CompanionTypeId.S_ReplaceBomb;
            companionRequiredCharge = 0;
            superMergingEnabled = false;
            acsMin = 0;
            acsMax = 0;
            minScoreWinningCondition = 0;
            // Three zero thresholds, so a level without thresholds gives 3 stars for any score of
            // 0 or more.
            starThresholds = new List<int> { 0, 0, 0 };
            preventItems = new List<ItemTypeId>();
            ensureItems = new Dictionary<ItemTypeId, int>();
            typeWinningConditions = new Dictionary<ItemTypeId, int>();
            skillWinningConditions = new Dictionary<CompanionTypeId, int>();
            colorWinningConditions = new List<ColorWinningCondition>();
            colorSpawnPercentages = new Dictionary<ColorId, int>();
            colorSpawningOrder = new List<ColorId>();
            itemSpawnPercentages = new Dictionary<string, int>();
            itemSpawnMin = new Dictionary<string, int>();
            itemSpawnMax = new Dictionary<string, int>();
            itemTotalSpawnMin = new Dictionary<string, int>();
            itemTotalSpawnMax = new Dictionary<string, int>();
            _layouts = new Dictionary<string, Dictionary<string, LevelMatrix>>();
        }

        private LevelMatrix FindMatrix(string layerId, string typeId)
        {
            Dictionary<string, LevelMatrix> layer;
            LevelMatrix matrix;
            // Null ids are checked first, because Dictionary lookups throw on a null key.
            if (layerId != null && typeId != null && _layouts.TryGetValue(layerId, out layer) && layer.TryGetValue(typeId, out matrix))
            {
                return matrix;
            }
            return null;
        }

        /// <summary>
        /// Accepts the enum number ("7") or its name ("Dirt"); anything else gives defaultValue.
        /// </summary>
        private static T ParseEnum<T>(string text, T defaultValue) where T : struct
        {
            T value;
            // Enum.TryParse also accepts a number with no named member, which passes through as
            // that value.
            if (text != null && Enum.TryParse(text.Trim(), out value))
            {
                return value;
            }
            return defaultValue;
        }

        private static void ReadEnumList<T>(JSONNode data, string key, IList<T> list) where T : struct
        {
            JSONArray array = data.GetCollection(key, null);
            if (array == null)
            {
                return;
            }
            foreach (JSONNode node in array)
            {
                T value;
                // Unlike ParseEnum there is no Trim here, so surrounding spaces make an entry fail
                // and be dropped.
                if (Enum.TryParse(node.AsString(), out value))
                {
                    list.Add(value);
                }
            }
        }

        private static void ReadEnumDictionary<T>(JSONNode data, string key, IDictionary<T, int> dictionary) where T : struct
        {
            JSONObject obj = data.GetDictionary(key, null);
            if (obj == null)
            {
                return;
            }
            foreach (string entry in obj.Keys)
            {
                T value;
                if (Enum.TryParse(entry, out value))
                {
                    // Two keys that parse to the same enum value, such as the name and its number,
                    // collapse into one entry, and the last one read wins.
                    dictionary[value] = obj.GetInt(entry, 0);
                }
            }
        }

        private static void ReadDictionary(JSONNode data, string key, IDictionary<string, int> dictionary)
        {
            JSONObject obj = data.GetDictionary(key, null);
            if (obj == null)
            {
                return;
            }
            foreach (string entry in obj.Keys)
            {
                dictionary[entry] = obj.GetInt(entry, 0);
            }
        }

        private static List<int> EnumList<T>(IEnumerable<T> values) where T : struct
        {
            var list = new List<int>();
            foreach (T value in values)
            {
                list.Add(Convert.ToInt32(value));
            }
            return list;
        }

        private static Dictionary<string, int> EnumDictionary<T>(IDictionary<T, int> values) where T : struct
        {
            var dictionary = new Dictionary<string, int>();
            foreach (KeyValuePair<T, int> pair in values)
            {
                // Keys become the enum's number as a string; an entry whose key is value 7 is
                // written under "7", which ReadEnumDictionary parses back.
                dictionary[Convert.ToInt32(pair.Key).ToString()] = pair.Value;
            }
            return dictionary;
        }

        private static IDictionary<string, int> CreateItemTypeCIdMap()
        {
            var map = new Dictionary<string, int>();
            // Keys come in the six gem colours, dirt in hitpoints 1 to 9 (one grid character).
            for (int color = (int)ColorId.Color0; color <= (int)ColorId.Color5; color++)
            {
                // Concatenating the enum uses its name, so each key is "Key_" followed by the
                // colour's number.
                map[ItemTypeId.Key + "_" + color] = CId.Key;
            }
            for (int hitpoints = 1; hitpoints <= 9; hitpoints++)
            {
                // Gives "Dirt_1" through "Dirt_9".
                map[ItemTypeId.Dirt + "_" + hitpoints] = CId.Dirt;
            }
            // These two items have no suffix and are keyed by their enum names alone.
            map[ItemTypeId.CannonGem.ToString()] = CId.CannonShooting;
            map[ItemTypeId.Question.ToString()] = CId.SpawnItem;
            return map;
        }
    }
}
