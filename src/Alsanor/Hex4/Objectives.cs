/*
 * Tracks objective progress for a level: collected counts per color, item type and companion
 * skill, a fractional per-type tally, and counts for the move in progress. AddColor and AddType
 * write both the running totals and the current-move counts. CountOneMoveClear then folds the
 * current-move counts into per-key maxima, stores a snapshot of the type counts and clears them,
 * so it must run once at the end of each move. Flying entries are registered by entity id and
 * lower the GetDisplay results until RemoveConditionFlying drops them. Reset clears every
 * collection.
 */
using System.Collections.Generic;
using Alsanor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4
{
    public class Objectives : IObjectives {

        /// <summary>
        /// Pending entries keyed by entity id, each holding a condition index plus the color or
        /// type it belongs to. A duplicate id is rejected by the Add methods.
        /// </summary>
        private IDictionary<ulong, ColorTypeAndConditionIndex> _colorsFlying = new Dictionary<ulong, ColorTypeAndConditionIndex> ();
        private IDictionary<ulong, ColorTypeAndConditionIndex> _typesFlying = new Dictionary<ulong, ColorTypeAndConditionIndex> ();

        private IDictionary<ColorId, int> _colors = new Dictionary<ColorId, int>();
        private IDictionary<ItemTypeId, int> _types = new Dictionary<ItemTypeId, int>();
        /// <summary>
        /// Fractional per-type tally fed by AddTypeFloat. GetTypeCount adds its truncated value to
        /// the integer count.
        /// </summary>
        private IDictionary<ItemTypeId, float> _types_float = new Dictionary<ItemTypeId, float>();
        private IDictionary<CompanionTypeId, int> skills = new Dictionary<CompanionTypeId, int>();

        /// <summary>
        /// Counts for the move in progress. CountOneMoveClear merges them into the matching _max
        /// dictionaries and empties them.
        /// </summary>
        private Dictionary<ColorId, int> _omc_colors = new Dictionary<ColorId, int>();
        private Dictionary<ItemTypeId, int> _omc_types = new Dictionary<ItemTypeId, int>();
        private Dictionary<ColorId, int> _omc_colors_max = new Dictionary<ColorId, int>();
        private Dictionary<ItemTypeId, int> _omc_types_max = new Dictionary<ItemTypeId, int>();

        /// <summary>
        /// One per-type snapshot for each completed move, appended by CountOneMoveClear and scanned
        /// by GetMoveCoutOfItemType.
        /// </summary>
        private List<Dictionary<ItemTypeId, int>> _all_moves_types =  new List<Dictionary<ItemTypeId, int>>();

        public Objectives(){
        }

        [PostConstruct]
        public void Reset() {
            _colorsFlying.Clear();
            _typesFlying.Clear();

            _colors.Clear();
            _types.Clear();
            _types_float.Clear();
            skills.Clear();

            _omc_colors.Clear();
            _omc_colors_max.Clear();
            _omc_types.Clear();
            _omc_types_max.Clear();
            count = 0;

            _all_moves_types.Clear();
        }
            
        public IDictionary<ulong, ColorTypeAndConditionIndex> ColorsFlying {
            get
            {
                return _colorsFlying;
            }
        }

        public IDictionary<ulong, ColorTypeAndConditionIndex> TypesFlying {
            get
            {
                return _typesFlying;
            }
        }

        public IDictionary<ColorId, int> colors {
            get {
                return _colors;
            }
        }

        public IDictionary<ItemTypeId, int> types {
            get {
                return _types;
            }
        }

        /// <summary>
        /// Counts the completed moves whose summed clears over typeIds reach count. For example,
        /// snapshots [{A:2}, {A:1, B:2}] with typeIds [A, B] and count 3 give sums 2 and 3, so the
        /// result is 1.
        /// </summary>
        public int GetMoveCoutOfItemType(List<ItemTypeId>typeIds, int count)
        {
            Dictionary<ItemTypeId, int>moveDic;
            int num = 0;
            int num2 = 0;
            for (int i = 0; i < this._all_moves_types.Count; i++)
            {
                moveDic = this._all_moves_types[i];
                num = 0;
                for (int j = 0; j < typeIds.Count; j++)
                {
                    int num3 = 0;
                    // TryGetValue sets num3 to 0 when this move cleared none of the type.
                    moveDic.TryGetValue(typeIds[j], out num3);
                    num += num3;
                }
                if (num >= count)
                {
                    num2++;
                }
            }
            return num2;
        }

        public void AddSkill(CompanionTypeId skillType, int num = 1) {
            // EnsureValue is given 0, so a skill seen for the first time starts from zero before
            // num is added.
            skills.EnsureValue (skillType, 0);
            skills [skillType] += num;
        }

        public void AddType(ItemTypeId type, int num = 1) {
            AddCount (_types, type, num);
            AddCount(_omc_types, type, num);
        }

        public void AddTypeFloat(ItemTypeId type, float num = 0)
        {
            _types_float.EnsureValue(type, 0);
            _types_float[type] += num;
        }

        public float GetTypeFloat(ItemTypeId type)
        {
            _types_float.EnsureValue(type, 0);
            return _types_float[type];
        }

        /// <summary>
        /// Combines the integer count with the truncated float tally. For example, 5 plus 2.7 gives
        /// 7.
        /// </summary>
        public int GetTypeCount(ItemTypeId type) {
            var typeNum = GetCount (_types, type);
            typeNum += (int)GetTypeFloat(type);
            return typeNum;
        }

        public void AddColor(ColorId color, int num = 1) {
            AddCount (_colors, color, num);
            AddCount(_omc_colors, color, num);
        }

        public int GetColorCount(ColorId color) {
            return GetCount (_colors, color);
        }

        /// <summary>
        /// Sums the single-color counts, so an empty list gives 0.
        /// </summary>
        public int GetColorCount(IList<ColorId> colors)
        {
            int colorNum = 0;

            foreach (ColorId colorId in colors)
            {
                colorNum += GetColorCount(colorId);
            }
            return colorNum;
        }

        public int GetSkillCount(CompanionTypeId skillType) {
            skills.EnsureValue (skillType, 0);
            return skills[skillType];
        }

        public int GetTotalSkillCount() {
            int num = 0;
            foreach(KeyValuePair<CompanionTypeId, int> pair in skills) {
                num += pair.Value;
            }
            return num;
        }

        /// <summary>
        /// Returns the highest count of this type reached within one completed move, not the
        /// running total.
        /// </summary>
        public int GetOMCTypeCount(ItemTypeId type)
        {
            return GetCount(_omc_types_max, type);
        }

        public int GetOMCColorCount(ColorId color)
        {
            return GetCount(_omc_colors_max, color);
        }

        /// <summary>
        /// A call with no adds since the previous call still appends an empty snapshot to
        /// _all_moves_types.
        /// </summary>
        public void CountOneMoveClear()
        {
            Dictionary<ColorId, int>tmp_color = new Dictionary<ColorId, int>();
            Dictionary<ItemTypeId, int>tmp_type = new Dictionary<ItemTypeId, int>();

            foreach (KeyValuePair<ColorId, int> pair in this._omc_colors)
            {
                // Keeps the larger value. For example, a stored max of 4 for a color becomes 6
                // after a move of 6, but stays 4 after a move of 3.
                if (!this._omc_colors_max.ContainsKey(pair.Key) 
                    || this._omc_colors_max[pair.Key] < pair.Value)
                {
                    this._omc_colors_max[pair.Key] = pair.Value;
                }

                tmp_color[pair.Key] = pair.Value;
            }
            this._omc_colors.Clear();

            foreach (KeyValuePair<ItemTypeId, int> pair in this._omc_types)
            {
                if (!this._omc_types_max.ContainsKey(pair.Key) 
                    || this._omc_types_max[pair.Key] < pair.Value)
                {
                    this._omc_types_max[pair.Key] = pair.Value;
                }

                tmp_type[pair.Key] = pair.Value;
            }
            this._omc_types.Clear();

            this._all_moves_types.Add(tmp_type);
        }

        private void AddCount<T>(IDictionary<T, int> dict,T key, int value) {
            dict.EnsureValue (key, 0);
            dict[key] += value;
        }

        private int GetCount<T>(IDictionary<T, int> dict, T key) {
            dict.EnsureValue (key, 0);
            return dict[key];
        }

        public int GetTypeBaseCount(ItemTypeId typeID){
            return GetCount (_types, typeID);
        }

        /// <summary>
        /// Returns false and keeps the existing entry when the entity id is already registered.
        /// </summary>
        public bool AddColorFlying(ulong entityId, int conditionIndex, ColorId color)
        {
            if (_colorsFlying.ContainsKey(entityId))
            {
                return false;
            }

            _colorsFlying.Add(entityId, new ColorTypeAndConditionIndex()
            {
                ConditionIndex = conditionIndex,
                Colorid = color
            });
            return true;
        }

        static int count = 0;
        /// <summary>
        /// Caps the collected total at the target, then subtracts matching color flying entries
        /// until lastDesplayNum drops to zero or below. For example, with a target of 5, 3
        /// collected and 3 matching entries, displayNum starts at 3 and lastDesplayNum at 2, and
        /// two decrements end at 1.
        /// </summary>
        public int GetDisplayColorNum(IList<ColorId>colors, int targetConditionNum)
        {
            int displayNum = Mathf.Min(GetColorCount(colors), targetConditionNum);
            int lastDesplayNum = targetConditionNum - displayNum;
            if (lastDesplayNum < 0)
            {
                return 0;
            }

            for (int i = 0; i < colors.Count; i++)
            {
                foreach (var item in _colorsFlying)
                {
                    if (item.Value.Colorid == colors[i])
                    {
                        displayNum--;
                        lastDesplayNum--;
                        if (lastDesplayNum <= 0)
                        {
                            break;
                        }
                    }
                }
                if (lastDesplayNum <= 0)
                {
                    break;
                }
            }

            // The displayed value is floored at zero.
            if (displayNum < 0)
            {
                displayNum = 0;    
            }
                
            return displayNum;
        }

        public bool AddTypeFlying(ulong entityId, int conditionIndex, ItemTypeId type)
        {
            if (_typesFlying.ContainsKey(entityId))
            {
                return false;
            }

            _typesFlying.Add(entityId, new ColorTypeAndConditionIndex()
                {
                    ConditionIndex = conditionIndex,
                    Typeid = type
                });

            return true;
        }

        /// <summary>
        /// Caps the type count at the target, then subtracts one for every flying entry of that
        /// type. For example, a count of 5, a target of 4 and 2 entries give 2.
        /// </summary>
        public int GetDisplayTypeNum(ItemTypeId type, int targetConditionNum)
        {
            int displayNum = Mathf.Min(GetTypeCount(type), targetConditionNum);

            foreach (var item in _typesFlying)
            {
                if (item.Value.Typeid == type)
                {
                    displayNum--; 
                }
            }

            if (displayNum < 0)
            {
                displayNum = 0;    
            }


            return displayNum;
        }

        /// <summary>
        /// Checks the color entries first, so an id present in both dictionaries loses only its
        /// color entry. Returns false if the id is in neither.
        /// </summary>
        public bool RemoveConditionFlying(ulong entityId)
        {
            if (_colorsFlying.ContainsKey(entityId))
            {
                _colorsFlying.Remove(entityId);
            } else if (_typesFlying.ContainsKey(entityId))
            {
                _typesFlying.Remove(entityId);
            }
            else
            {
                return false ;
            }

            return true;
        }
    }
}
