/*
 * Declares read-only task item data and a config lookup for it. ITaskItem has its own
 * Update(JSONNode) without extending IUpdateable, while ITaskItemConfig does extend it. Its type
 * is TaskItem.TaskType, which is separate from Task.TaskType.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
    public interface ITaskItem {
        int id { get; }
        int startLevel { get; }
        int endLevel { get; }
        TaskItem.TaskType type { get; }
        bool isSingCount { get; }
        List<int> goal_type { get; }
        List<int> avatars { get; }
        int para_1 { get; }
        int para_2 { get; }
        string inform { get; }
        int reward { get; }
        void Update(JSONNode data);
    }

    public interface ITaskItemConfig : IUpdateable {
        ITaskItem GetTaskItem(int id);
    }

}
