using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The album goals ("album_task"), keyed by id.
    /// </summary>
    public class TaskItemConfig : ITaskItemConfig, IUpdateable
    {
        private Dictionary<int, ITaskItem> _taskItems = new Dictionary<int, ITaskItem>();

        public TaskItemConfig()
        {
        }

        /// <summary>
        /// Null for an unknown id; id 0 is an album's empty slot and is not reported.
        /// </summary>
        public ITaskItem GetTaskItem(int id)
        {
            ITaskItem item = null;
            if (!_taskItems.TryGetValue(id, out item) && id != 0)
            {
                Log.Error("TaskItemConfig GetTaskItem error: not find task item by id=" + id);
            }
            return item;
        }

        public void Update(JSONNode data)
        {
            _taskItems.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                ITaskItem item = new TaskItem();
                item.Update(node);
                _taskItems[item.id] = item;
            }
        }
    }
}
