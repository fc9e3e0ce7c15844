/*
 * Parses boss definitions and item spawning sets from config JSON. Update builds BossData objects,
 * each with attacks that carry ammo. Ammo type names are resolved through bossTypes into a board
 * symbol and a layer. UpdateSpawnSets groups spawnable items into named sets, translates item
 * names to symbol codes through _itemTypes, and precomputes running probability totals. GetBoss,
 * GetSpawiningSet and availableSpawningSets read those results. Until Update and UpdateSpawnSets
 * have run, bosses and _spawningSets are null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class GameConfig : IGameConfig
    {
        private const string BOSSES_KEY = "bosses";
        private const string HITPOINTS_KEY = "hitpoints";
        private const string INTERVAL_KEY = "interval";
        private const string NAME_KEY = "name";
        private const string ATTACK_KEY = "attack";
        private const string STUNNED_ATTACK_KEY = "stunedattack";
        /// <summary>
        /// Same "interval" key as INTERVAL_KEY, but read from the nested stunned-attack node
        /// instead of the boss node.
        /// </summary>
        private const string STUNNED_ATTACK_INTERVAL = "interval";
        private const string AMMO_KEY = "ammo";
        private const string TYPE_KEY = "type";
        private const string AMOUNT_KEY = "amount";
        private const string PROBABILITY_KEY = "probability";
        private const string PATTERN_KEY = "pattern";
        private const string SPAWNING_SETS_KEY = "spawingSets";
        private const string ITEMS_KEY = "items";
        private const string CONTENT = "content";

        public List<BossData> bosses { get; private set; }

        /// <summary>
        /// 所有的特殊格子配置
        /// </summary>
        private List<BossType> bossTypes = new List<BossType>()
        {
            #region Item Boss
            new BossType()
            {
                // Each entry ties a lowercase ammo name from JSON to its board symbol and the
                // layer it occupies; GetBossTypeFromName matches on name exactly.
                name = "fishcan",
                type = "=",
                layerId = LayerId.Items
            },
            new BossType()
            {
                name = "dirt",
                type = "d",
                layerId = LayerId.Items
            },
            new BossType()
            {
                name = "cheese",
                type = "V",
                layerId = LayerId.Items
            },
            #endregion

            #region Cover Boss
            new BossType()
            {
                name = "cage",
                type = "#",
                layerId = LayerId.Covers
            },
            new BossType()
            {
                name = "tape",
                type = "J",
                layerId = LayerId.Covers
            },
            #endregion

            #region Field Boss
            new BossType()
            {
                name = "creator",
                type = "C",
                layerId = LayerId.Fields
            },
            #endregion

            #region Iron can Boss
            new BossType()
            {
                name = "ican",
                type = "i",
                layerId = LayerId.Items
            },
            #endregion

            #region Question Item
            new BossType()
            {
                name = "question",
                type = "Q",
                layerId = LayerId.Items
            },
            #endregion
        };

        /// <summary>
        /// Translates spawning item names from JSON into board symbol codes; a name not listed
        /// leaves the item's type null. Several codes equal bossTypes symbols, e.g. "Cage" here and
        /// the cage boss both use "#".
        /// </summary>
        private Dictionary<string, string> _itemTypes = new Dictionary<string, string>
        {
            { "LineBomb", "s" },
            { "RoundBomb", "b" },
            { "RainbowBomb", "r" },
            { "StarBomb", "S" },
            { "TriLineBomb", "Z" },
            { "DoubleRoundBomb", "B" },
            { "FourRoundBomb", "h" },
            { "Candle", "=" },
            { "Cage", "#" },
            { "Tape", "J" },
            { "Cream", "V" },
            { "Cake", "d" },
            { "Iron Can", "i" },
            { "Bush", "CC" },
            { "Canon", "g" },
            { "Climber", "c" }
        };

        /// <summary>
        /// One spawnable item: its symbol code, its weight, its hit points and the running total of
        /// weights up to and including it.
        /// </summary>
        public class SpawingItem
        {
            public string type;
            public int probability;
            public int hitpoints;
            /// <summary>
            /// Set by UpdateSpawnSets; stays 0 for items whose type did not resolve.
            /// </summary>
            public int accumulatedProbability;
        }

        /// <summary>
        /// A named group of spawning items, kept in the order they appear in the JSON.
        /// </summary>
        public class SpawingSet
        {
            public string name;
            public List<SpawingItem> items = new List<SpawingItem>();
        }

        private Dictionary<string, SpawingSet> _spawningSets;

        /// <summary>
        /// A default BossType has null type and name and the default LayerId; GetBossTypeFromName
        /// returns that for unknown names.
        /// </summary>
        private struct BossType
        {
            public string type;
            public LayerId layerId;
            public string name;
        }

        public GameConfig()
        {
        }

        #region update

        public void Update(JSONNode data)
        {
            // Only the bosses array is read here; spawning sets are loaded separately through
            // UpdateSpawnSets.
            UpdateBoss(data.GetCollection(BOSSES_KEY, null));
        }

        public void UpdateSpawnSets(JSONNode spawnSetNode)
        {
            // A new dictionary is built on each call, so sets from an earlier call are dropped.
            _spawningSets = new Dictionary<string, SpawingSet>();
            JSONArray content = spawnSetNode.GetCollection(CONTENT, null);
            foreach (JSONNode itemNode in content)
            {
                SpawingItem item = new SpawingItem();
                // A missing hitpoints key defaults to 1, a missing probability to 0.
                item.hitpoints = itemNode.GetInt(HITPOINTS_KEY, 1);
                item.probability = itemNode.GetInt(PROBABILITY_KEY, 0);
                string type = string.Empty;
                // TryGetValue sets type to null when the name is not in _itemTypes, replacing the
                // empty-string initial value.
                _itemTypes.TryGetValue(itemNode.GetString(TYPE_KEY, null), out type);
                item.type = type;
                string setName = itemNode.GetString("spawn_set_name", null);
                // Items are grouped by spawn_set_name. The first item with a given name creates
                // the set, and later items with that name are appended in input order.
                if (_spawningSets.ContainsKey(setName))
                {
                    SpawingSet set = _spawningSets[setName];
                    set.items.Add(item);
                }
                else
                {
                    SpawingSet set = new SpawingSet();
                    set.name = setName;
                    set.items.Add(item);
                    _spawningSets.Add(setName, set);
                }
            }

            // Computes a running sum of probabilities per set. Untyped items still add their
            // weight to the sum but keep accumulatedProbability 0. For example, weights 30, 20, 50
            // with the second item untyped give 30, 0 and 100.
            foreach (SpawingSet set in _spawningSets.Values)
            {
                int totalNum = 0;
                foreach (SpawingItem set1 in set.items)
                {
                    int probability = set1.probability;
                    totalNum += probability;
                    if (!string.IsNullOrEmpty(set1.type))
                    {
                        set1.accumulatedProbability = totalNum;
                    }
                }
            }
        }

        public GameConfig.SpawingSet GetSpawiningSet(string name)
        {
            GameConfig.SpawingSet set = null;
            // Linear search over the keys; returns null when no set has that name.
            foreach (string key in _spawningSets.Keys)
            {
                if(key == name)
                {
                    set = _spawningSets[key];
                    break;
                }
            }
            return set;
        }

        public List<string> availableSpawningSets
        {
            get
            {
                // Builds a fresh list of set names on every read, so callers may change it without
                // affecting the sets.
                List<string> sets = new List<string>();
                foreach (string key in _spawningSets.Keys)
                {
                    sets.Add(key);
                }
                return sets;
            }
        }

        public void UpdateBoss(IList<JSONNode> data)
        {
            // bosses is replaced, not appended to, on every call.
            bosses = new List<BossData>();
            foreach (JSONNode bossNode in data)
            {
                BossData boss = new BossData()
                {
                    hitpoints = bossNode.GetInt(HITPOINTS_KEY, 0),
                    interval = bossNode.GetInt(INTERVAL_KEY, 0),
                    name = bossNode.GetString(NAME_KEY, null),
                    pattern = bossNode.GetString(PATTERN_KEY, null),
                    attacks = new List<AttackData>()
                };
                // Stunned-attack fields are filled only when that node exists; otherwise they stay
                // 0 and null.
                if (bossNode.HasKey(STUNNED_ATTACK_KEY))
                {
                    JSONNode stunnedAttackNode = bossNode.GetNode(STUNNED_ATTACK_KEY, null);
                    boss.stunned_attack_amount = stunnedAttackNode.GetInt(AMOUNT_KEY, 0);
                    boss.stunned_attack_interval = stunnedAttackNode.GetInt(STUNNED_ATTACK_INTERVAL, 0);
                    boss.stunned_attack_spawingset = stunnedAttackNode.GetString(SPAWNING_SETS_KEY, null);
                }
                // The boss is added before its attacks are parsed; attacks added afterwards still
                // appear, because the list holds the same object.
                bosses.Add(boss);


                foreach (JSONNode attackNode in bossNode.GetCollection(ATTACK_KEY, null))
                {
                    AttackData attack = new AttackData()
                    {
                        probability = attackNode.GetInt(PROBABILITY_KEY, 0),
                        ammo = new List<AmmoData>()
                    };
                    boss.attacks.Add(attack);

                    foreach (JSONNode ammoNode in attackNode.GetCollection(AMMO_KEY, null))
                    {
                        // Names are lowercased to match the lowercase bossTypes names, so case in
                        // the JSON does not matter, e.g. "Cage" resolves to "#" on the cover
                        // layer.
                        var type_name = ammoNode.GetString(TYPE_KEY, null).ToLower();
                        var bossType = GetBossTypeFromName(type_name);

                        AmmoData ammo = new AmmoData()
                        {
                            amount = ammoNode.GetInt(AMOUNT_KEY, 0),
                            hitpoints = ammoNode.GetInt(HITPOINTS_KEY, 0),
                            type = bossType.type,
                            layer = bossType.layerId
                        };
                        attack.ammo.Add(ammo);
                    }
                }
            }
        }

        private BossType GetBossTypeFromName(string name)
        {
            for (int i = 0; i < bossTypes.Count; i++)
            {
                BossType boosType = bossTypes[i];
                if (boosType.name == name)
                {
                    return boosType;
                }
            }
            // With no match a default BossType is returned, so the ammo gets a null type and the
            // default layer.
            return new BossType();
        }

        public BossData GetBoss(string name)
        {
            // Returns the first boss with exactly that name, or null if there is none.
            for (int i = 0; i < bosses.Count; i++)
            {
                BossData boosData = bosses[i];
                if (boosData.name == name)
                {
                    return boosData;
                }
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Plain data for one boss as filled in by UpdateBoss.
    /// </summary>
    public class BossData
    {
        public string name;
        public int hitpoints;
        public int interval;
        public string pattern;
        public List<AttackData> attacks;
        public int stunned_attack_amount;
        public int stunned_attack_interval;
        public string stunned_attack_spawingset;

        /// <summary>
        /// Four BoardNeighbors offsets for the boss's parts: NONE, then south-west, south and
        /// south-east.
        /// </summary>
        public int[] partOffsets = new int[]
        {
            BoardNeighbors.NONE,
            BoardNeighbors.SOUTH_WEST,
            BoardNeighbors.SOUTH,
            BoardNeighbors.SOUTH_EAST
        };
    }

    /// <summary>
    /// One attack option: its weight and the ammo it fires.
    /// </summary>
    public class AttackData
    {
        public List<AmmoData> ammo;
        public int probability;
    }

    /// <summary>
    /// One kind of ammo: how many, their hit points, and the resolved board symbol and layer.
    /// </summary>
    public class AmmoData
    {
        public int hitpoints;
        public int amount;
        public string type;
        public LayerId layer;
    }
}
