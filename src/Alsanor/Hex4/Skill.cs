/*
 * Holds one skill's settings read from JSON, such as effect, parameters, charge, icon, cost and
 * boss damage. cost_1 applies a percentage discount while the attached activity is running.
 * IsDiscount decides this by comparing the activity's window with GlobalUtility.TimeNow. The
 * activity is not read from JSON; SkillDic.UpdateActivityConfig assigns it.
 */
using UnityEngine;
using System;
using Alsanor.Utils;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class Skill : ISkill
    {
        public int id
        {
            get;
            set;
        }

        public int skill_type
        {
            get;
            set;
        }

        public int charge
        {
            get;
            set;
        }

        public int param_1
        {
            get;
            set;
        }

        public int param_2
        {
            get;
            set;
        }

        public string param_3
        {
            get;
            set;
        }

        public string effect
        {
            get;
            set;
        }

        public string detail
        {
            get;
            set;
        }

        public string detailKey
        {
            get;
            set;
        }

        public int point_bonus
        {
            get;
            set;
        }

        public string icon
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

        public CostType costtype
        {
            get;
            set;
        }

        private int _cost_1;
        public int cost_1
        {
            get
            {
                // The discount is computed in integer arithmetic before CeilToInt: with a stored
                // cost of 25 and discount_rate 30, 25 * 70 / 100 gives 17.
                if (IsDiscount)
                    return Mathf.CeilToInt(_cost_1 * (100 - discount_rate) / 100);
                
                return _cost_1;
            }

            set
            {
                // The setter stores the raw cost, so the discount is applied on each read rather
                // than baked in.
                _cost_1 = value;
            }
        }

        public int cost_3
        {
            get;
            set;
        }

        public int bossDamage
        {
            get;
            set;
        }

        public string user_guide_key
        {
            get;
            set;
        }

        public int score_base
        {
            get;
            set;
        }

        public int selection
        {
            get;
            set;
        }

        public int discount_rate
        {
            get;
            set;
        }
            
        public IActivity activity
        {
            get;
            set;
        }
            
        public bool IsDiscount
        {
            // Assignments are ignored; the value is always computed from activity and the current
            // time.
            set { }
            get
            {
                DateTime timeNow = GlobalUtility.TimeNow;
                // Both bounds are exclusive, so the discount is off exactly at start_time and at
                // over_time, and off whenever no activity is set.
                if (activity != null && activity.start_time < timeNow && activity.over_time > timeNow)
                    return true;
                
                return false;
            }
        }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            effect = data.GetString("effect", null);
            // The JSON "detail" value lands in detailKey; the detail property itself is not set
            // here.
            detailKey = data.GetString("detail", null);
            // JSON keys differ from property names in places: para_1 to para_3 fill param_1 to
            // param_3, boss_dam fills bossDamage and use_guide fills user_guide_key.
            param_1 = data.GetInt("para_1", 0);
            param_2 = data.GetInt("para_2", 0);
            param_3 = data.GetString("para_3", null);
            charge = data.GetInt("charge", 0);
            point_bonus = data.GetInt("point_bonus", 0);
            icon = data.GetString("icon", null);
            skill_type = data.GetInt("skill_type", 0);
            name = data.GetString("name", null);
            // costtype is a plain cast of the integer, so a value with no named CostType member is
            // kept as it is.
            costtype = (CostType)data.GetInt("costtype", 0);
            // Goes through the cost_1 setter, which keeps the undiscounted value.
            cost_1 = data.GetInt("cost_1", 0);
            cost_3 = data.GetInt("cost_3", 0);
            bossDamage = data.GetInt("boss_dam", 0);
            user_guide_key = data.GetString("use_guide", null);
            score_base = data.GetInt("score_base", 0);
            selection = data.GetInt("selection", 0);
            discount_rate = data.GetInt("discount_rate", 0);
        }
    }
}
