/*
 * Update reads one goal row from JSON, defaulting absent numbers to 0 and absent text to empty;
 * TaskItemConfig creates one instance per content row and keys it by id. Every property has a
 * private setter, so Update is the only place the values change.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One goal of an album. para_1 is the value to reach; para_2, goal_type (item type ids) and
    /// avatars narrow what counts, depending on the type.
    /// </summary>
    public class TaskItem : ITaskItem
    {
        public enum TaskType
        {
            Pass_Level = 1,
            Achieve_Score = 2,
            Clear_Block = 3,
            Use_Skill = 4,
            Challenge_Combo = 5,
            Get_ThreeStar = 6,
            OneStep_Clear_Block = 7,
            ThreeStar_Pass_Level = 8,
            Defeat_Level = 9,
            Remain_Step_Pass_Level = 10,
            More_Step_Pass_Level = 11,
            Less_Step_Pass_Level = 12,
            Collection_Star_Count = 13,
        }

        public int id { get; private set; }
        public int startLevel { get; private set; }
        public int endLevel { get; private set; }
        public TaskType type { get; private set; }
        public bool isSingCount { get; private set; }
        public List<int> goal_type { get; private set; }
        public List<int> avatars { get; private set; }
        public int para_1 { get; private set; }
        public int para_2 { get; private set; }
        public string inform { get; private set; }
        public int reward { get; private set; }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            startLevel = data.GetInt("start_level", 0);
            endLevel = data.GetInt("end_level", 0);
            // The int is cast without a range check, so an absent key gives 0 and any number
            // outside 1 to 13 gives a TaskType with no named member.
            type = (TaskType)data.GetInt("type", 0);
            isSingCount = data.GetBoolean("is_sing_count", false);
            // goal_type and avatars are comma-separated strings turned into int lists element by
            // element through ToArrayListConvert.
            goal_type = data.GetString("goal_type", string.Empty).Split(',').ToArrayListConvert<string, int>();
            avatars = data.GetString("avatars", string.Empty).Split(',').ToArrayListConvert<string, int>();
            para_1 = data.GetInt("para_1", 0);
            para_2 = data.GetInt("para_2", 0);
            inform = data.GetString("inform", string.Empty);
            reward = data.GetInt("reward", 0);
        }
    }
}
