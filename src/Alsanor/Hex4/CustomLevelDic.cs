/*
 * Holds configuration tables read from JSON: custom levels keyed by level number, and two lists of
 * dice buffs used for weighted random picks. Each Update or UpdateBonus call clears its collection
 * and rebuilds it from the "content" array, creating one entry per node and letting that entry
 * parse itself. The main dice list stores running weight totals, while the bonus list keeps raw
 * weights plus eight totals that GetRandomBonusBuff uses as the range of its roll, so UpdateBonus
 * must run before any bonus pick.
 */
using Alsanor.Foundation.Json;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.context.api;

namespace Alsanor.Hex4
{
    public class CustomLevelDic : ICustomLevelDic, IUpdateable
    {
        private Dictionary<int, ICustomLevel> _customLevels = new Dictionary<int, ICustomLevel>();
        public Dictionary<int, ICustomLevel> customLevels { get { return _customLevels; } } 

        [Inject]
        public IBuffDic buffDic { get; set; }

        [Inject]
        public IActivityConfig activityConfig { get; set; }

        public CustomLevelDic()
        {

        }

        /// <summary>
        /// Clearing first drops levels absent from the new data; if two nodes share a level, the
        /// later one wins.
        /// </summary>
        public void Update(JSONNode data)
        {
            customLevels.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                ICustomLevel item = new CustomLevel();
                item.Update(node);
                customLevels[item.level] = item;
            }
        }

        public ICustomLevel GetItemByLevel(int level)
        {
            ICustomLevel item = null;
            customLevels.TryGetValue(level, out item);
            // A missing level logs an error and returns null, so callers must handle a null
            // result.
            if (item == null)
            {
                Debug.LogError("GetItemByLevel error: not find level id=" + level + " in custom level dictionary !");
                return item;
            }
            else
            {
                return item;
            }
        }


    }

    public class DiceBuff : IDiceBuff, IUpdateable
    {
        public DiceBuff()
        {

        }

        public int item_id { get; set; }
        public int percent { get; set; }
        public int rare_type { get; set; }
        public int flag { get; set; }
        public bool boss_only { get; set; }

        /// <summary>
        /// The JSON "weight" becomes percent, and boss_only is true only when the stored value is
        /// exactly 1.
        /// </summary>
        public void Update(JSONNode data)
        {
            this.item_id = data.GetInt("buff_id");
            this.percent = data.GetInt("weight");
            this.rare_type = data.GetInt("rare_type");
            this.boss_only = data.GetInt("boss_only") == 1;
            this.flag = data.GetInt("flag");
        }
    }

    public class DiceBuffDic : IDiceBuffDic, IUpdateable
    {
        private List<IDiceBuff> _diceBuffList = new List<IDiceBuff>();
        public List<IDiceBuff> diceBuffList { get { return _diceBuffList; } }

        private List<IDiceBuff> _bonusBuffList = new List<IDiceBuff>();
        public List<IDiceBuff> bonusBuffList { get { return _bonusBuffList; } }

        /// <summary>
        /// Weight totals per pick category, rebuilt by UpdateBonus; mini totals only count entries
        /// whose flag is 1, noboss totals leave out boss-only entries, and gold totals only count
        /// rare_type of at least GOLD_RARE.
        /// </summary>
        private int silver_percent = 0;
        private int gold_percent = 0;
        private int silver_all_percent = 0;
        private int gold_all_percent = 0;
        private int silver_mini_percent = 0;
        private int gold_mini_percent = 0;
        private int silver_mini_noboss_percent = 0;
        private int gold_mini_noboss_percent = 0;

        public DiceBuffDic()
        {

        }

        private const int GOLD_RARE = 3;

        /// <summary>
        /// The list holds running totals, so the first entry whose total reaches the value is
        /// chosen. With weights 5, 3, 2 stored as 5, 8, 10, an argument of 6 picks the second
        /// entry.
        /// </summary>
        public IDiceBuff GetDiceBuff(int percent) 
        {
            for (int i = 0; i < diceBuffList.Count; i++)
            {
                IDiceBuff item = diceBuffList[i];
                if (item.percent >= percent)
                {
                    return item;
                }
            }
            // Reached when the value exceeds the last total; on an empty list this index throws.
            return diceBuffList[0];
        }
        /// <summary>
        /// Unlike the main list, bonus weights are raw, so the running sum is built here while
        /// scanning.
        /// </summary>
        public IDiceBuff GetBonusBuff(int percent)
        {
            int count = 0;
            for (int i = 0; i < bonusBuffList.Count; i++)
            {
                IDiceBuff item = bonusBuffList[i];
                count += item.percent;
                if (count >= percent)
                {
                    return item;
                }
            }
            return bonusBuffList[0]; 
        }
        public IDiceBuff GetRandomBonusBuff(bool is_gold, bool hasBoss, bool isMini)
        {
            int randomValue = 0;
            // Silver picks accept any entry with rare_type of at least 1, gold picks need at least
            // GOLD_RARE.
            int rare = is_gold ? GOLD_RARE : 1;
            if (isMini)
            { 
                // The roll's upper bound must equal the summed weight of exactly the entries the
                // loop below accepts for the same flags, or some entries become unreachable.
                randomValue = UnityEngine.Random.Range(0, is_gold ? (hasBoss ? gold_mini_percent : gold_mini_noboss_percent) : (hasBoss ? silver_mini_percent : silver_mini_noboss_percent));
            }
            else if (is_gold)
            {
                randomValue = UnityEngine.Random.Range(0, hasBoss ? gold_all_percent : gold_percent);
            }
            else
            { 
                randomValue = UnityEngine.Random.Range(0, hasBoss ? silver_all_percent : silver_percent);
            }
            // With bonus entries A (rare 1, weight 5), B (rare 3, weight 10) and C (rare 3,
            // boss-only, weight 5), a gold roll with a boss ranges over 0 to 14: A is skipped,
            // rolls 0 to 9 return B and 10 to 14 return C.
            int count = 0;
            for (int i = 0; i < bonusBuffList.Count; i++)
            {
                IDiceBuff item = bonusBuffList[i];
                if (item.rare_type < rare)
                {
                    continue;
                }
                if (item.boss_only && !hasBoss)
                {
                    continue;
                }
                if (isMini && item.flag != 1) continue;

                count += item.percent;
                if (randomValue < count)
                {
                    return item;
                }
            }
            // 处理异常情况
            Debug.LogWarning("WRONG IN GetRandomBonusBuff");
            // Reached when no accepted entry's running weight exceeds the roll, such as when all
            // matching weights are zero.
            return bonusBuffList[0];
        }
        /// <summary>
        /// Each stored percent is replaced by the running total so far, which GetDiceBuff relies
        /// on.
        /// </summary>
        public void Update(JSONNode data)
        {
            diceBuffList.Clear();
            JSONArray content = data.GetCollection("content");
            int percent = 0;
            foreach (JSONNode item in content)
            {
                IDiceBuff buff = new DiceBuff();
                buff.Update(item);
                percent += buff.percent;
                buff.percent = percent;
                diceBuffList.Add(buff);
            }

        }
        /// <summary>
        /// All eight totals are reset before summing, since they would otherwise grow with every
        /// reload.
        /// </summary>
        public void UpdateBonus(JSONNode data)
        {
            bonusBuffList.Clear();
            JSONArray content = data.GetCollection("content");
            silver_percent = 0;
            gold_percent = 0;
            gold_all_percent = 0;
            silver_all_percent = 0;
            gold_mini_percent = 0;
            silver_mini_percent = 0;
            gold_mini_noboss_percent = 0;
            silver_mini_noboss_percent = 0;
            foreach (JSONNode item in content)
            {
                IDiceBuff buff = new DiceBuff();
                buff.Update(item);
                if (!buff.boss_only)
                {
                    silver_percent += buff.percent;
                }
                silver_all_percent += buff.percent;
                if (buff.flag == 1) { 
                    silver_mini_percent += buff.percent; 
                    if (!buff.boss_only) silver_mini_noboss_percent += buff.percent;
                }
                if (buff.rare_type >= GOLD_RARE)
                {
                    if (!buff.boss_only)
                    {
                        gold_percent += buff.percent;
                    }
                    gold_all_percent += buff.percent;
                    if (buff.flag == 1) { 
                        gold_mini_percent += buff.percent; 
                        if (!buff.boss_only) gold_mini_noboss_percent += buff.percent;
                    }
                }

                bonusBuffList.Add(buff);
            }
        }
    }
}
