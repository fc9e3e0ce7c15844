/*
 * Stores Skill objects by id, loaded from a "content" array, and attaches one activity to all of
 * them so cost_1 can apply its discount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class SkillDic : ISkillDic
    {
        public enum SkillType
        {
            Active = 1,
            Passive = 2,
        }

        [Inject]
        public IActivityConfig activityConfig
        {
            get;
            set;
        }

        private Dictionary<int, ISkill> _skills = new Dictionary<int, ISkill>();

        public IDictionary<int, ISkill> skills
        {
            get { return _skills; } 
        }

        public ISkill getSkillByID(int id)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown id.
            return skills[id];
        }

        public void Update(JSONNode data)
        {
            // Update creates new Skill objects with no activity, so UpdateActivityConfig has to
            // run again after each Update for discounts to apply.
            skills.Clear();
            JSONArray nodes = data.GetCollection("content", null);
            foreach (var node in nodes)
            {
                ISkill info = new Skill();
                info.Update(node);
                // Skills sharing an id overwrite each other, so the last one in the array wins.
                skills[info.id] = info;
            }
        }

        public void UpdateActivityConfig(IActivity activity)
        {
            foreach (var key in skills.Keys)
            {
                // Every skill receives the same activity instance, replacing any it held before.
                skills[key].activity = activity;
            }
        }
    }
}
