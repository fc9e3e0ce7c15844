/*
 * Reads one level's settings from JSON: energy cost and rewards, background, level number,
 * difficulty mark, and eight item slots. Update fills four start-item slots from keys item1_id to
 * item4_id and four level-item slots from item5_id to item8_id. The lookup methods search those
 * slots by item id. ItemDiscountInfo wraps a slot's id and resolves the full item lazily from the
 * injected item config.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class CustomLevel : ICustomLevel
    {
        private List<StartItemDiscountInfo> _startItems = new List<StartItemDiscountInfo>();
        private List<LevelItemDiscountInfo> _levelItems = new List<LevelItemDiscountInfo>();

        public int energy
        {
            get;
            set;
        }

        public string bg
        {
            get;
            set;
        }

        public int level
        {
            get;
            set;
        }

        public int energy_award
        {
            get;
            set;
        }

        public int coin_award
        {
            get;
            set;
        }

        public int first_award
        {
            get;
            set;
        }

        public int hard_mark
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the key from the slot number, e.g. index 3 reads "item3_id"; a missing key gives
        /// item_id 0, which canUse reports as unusable.
        /// </summary>
        private StartItemDiscountInfo GetStartItemCostInfo(JSONNode data, int index)
        {
            string item_id = "item" + index + "_id";
            StartItemDiscountInfo info = new StartItemDiscountInfo()
            {
                item_id = data.GetInt(item_id, 0)
            };
            return info;
        }

        /// <summary>
        /// Same key scheme as GetStartItemCostInfo, producing the level-item type instead.
        /// </summary>
        private LevelItemDiscountInfo GetLevelItemCostInfo(JSONNode data, int index)
        {
            string item_id = "item" + index + "_id";
            LevelItemDiscountInfo info = new LevelItemDiscountInfo()
            {
                item_id = data.GetInt(item_id, 0)
            };
            return info;
        }

        public void Update(JSONNode data)
        {
            coin_award = data.GetInt("coin_award", 0);
            first_award = data.GetInt("first_award", 0);
            energy_award = data.GetInt("energy_award", 0);
            energy = data.GetInt("energy", 0);
            bg = data.GetString("background", null);
            level = data.GetInt("numid", 0);
            hard_mark = data.GetInt("hard_mark", 0);

            // Both lists are cleared before refilling so each holds exactly four slots after every
            // Update, empty slots with id 0 included.
            _startItems.Clear();
            _levelItems.Clear();

            StartItemDiscountInfo item = null;
            for (int i = 1; i <= 4; ++i)
            {
                item = GetStartItemCostInfo(data, i);
                _startItems.Add(item);
            }

            LevelItemDiscountInfo item2 = null;
            // Level-item slots continue the numbering at 5, so they read item5_id to item8_id.
            for (int i = 5; i <= 8; ++i)
            {
                item2 = GetLevelItemCostInfo(data, i);
                _levelItems.Add(item2);
            }
        }

        /// <summary>
        /// 取得所有StartItem信息，包括空的
        /// </summary>
        public List<StartItemDiscountInfo> GetStartItems()
        {
            // Returns the internal list itself, not a copy, so changes a caller makes to it show
            // up here.
            return _startItems;
        }

        public List<LevelItemDiscountInfo> GetLevelItems()
        {
            return _levelItems;
        }

        public StartItemDiscountInfo GetStartItemByPropID(int propID)
        {
            StartItemDiscountInfo info = null;

            // Returns the first slot whose id matches; asking for id 0 matches the first empty
            // slot.
            for (int i = 0; i < _startItems.Count; ++i)
            {
                if (_startItems[i].item_id == propID)
                {
                    info = _startItems[i];
                    break;
                }
            }

            // With no match an error is logged and null is returned, so callers must handle null.
            if (info == null)
                Debug.LogError("CustomLevel GetStartItemByPropID error: not find item by prop id=" + propID);
            
            return info;
        }

        public LevelItemDiscountInfo GetLevelItemByPropID(int propID)
        {
            LevelItemDiscountInfo info = null;

            // Same first-match search as GetStartItemByPropID, over the four level-item slots.
            for (int i = 0; i < _levelItems.Count; ++i)
            {
                if (_levelItems[i].item_id == propID)
                {
                    info = _levelItems[i];
                    break;
                }
            }

            if (info == null)
                Debug.LogError("CustomLevel GetLevelItemByPropID error: not find item by prop id=" + propID);
            
            return info;
        }
    }

    public class ItemDiscountInfo
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public int item_id
        {
            get;
            set;
        }

        /// <summary>
        /// A slot is usable only when it holds a positive item id.
        /// </summary>
        public bool canUse
        {
            get { return item_id > 0; }
        }

        private IItem _itemInfo;
        /// <summary>
        /// 物品信息
        /// </summary>
        public IItem itemBaseInfo
        {
            get 
            { 
                // The item is looked up only once the model is injected, and the result is cached;
                // if the lookup gives null, the next read tries again.
                if (ModelInstance.Instance.IsInjectedModel && _itemInfo == null)
                    _itemInfo = ModelInstance.Instance.itemConfig.GetItemByID(item_id);
                return _itemInfo;
            }
        }
    }

    /// <summary>
    /// first 4 boosts
    /// </summary>
    public class StartItemDiscountInfo : ItemDiscountInfo
    {
    }

    /// <summary>
    /// free 4 boosts
    /// </summary>
    public class LevelItemDiscountInfo : ItemDiscountInfo
    {
    }
}
