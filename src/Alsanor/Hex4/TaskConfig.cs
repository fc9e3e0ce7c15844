using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// The albums ("album_pic") in table order, keyed by id.
    /// </summary>
    public class TaskConfig : ITaskConfig, IUpdateable
    {
        private Dictionary<int, ITask> _tasks = new Dictionary<int, ITask>();

        public TaskConfig()
        {
        }

        public ITask GetTask(int id)
        {
            ITask task = null;
            if (!_tasks.TryGetValue(id, out task))
            {
                Log.Error("TaskConfig GetTask error: not find task by id=" + id);
            }
            return task;
        }

        /// <summary>
        /// The non-zero ids among task1..task4, in that order; empty for an unknown album.
        /// </summary>
        public List<int> GetTaskItems(int id)
        {
            List<int> items = new List<int>();
            ITask task = GetTask(id);
            if (task == null)
            {
                return items;
            }
            foreach (int itemId in new int[] { task.task1, task.task2, task.task3, task.task4 })
            {
                if (itemId != 0)
                {
                    items.Add(itemId);
                }
            }
            return items;
        }

        public List<int> GetTasks()
        {
            return new List<int>(_tasks.Keys);
        }

        /// <summary>
        /// The albums of one type in table order, or null when there are none.
        /// </summary>
        public List<ITask> GetTasksByType(Task.TaskType type)
        {
            List<ITask> tasks = new List<ITask>();
            foreach (ITask task in _tasks.Values)
            {
                if (task.taskType == (int)type)
                {
                    tasks.Add(task);
                }
            }
            return tasks.Count > 0 ? tasks : null;
        }

        public void Update(JSONNode data)
        {
            _tasks.Clear();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content)
            {
                ITask task = new Task();
                task.Update(node);
                _tasks[task.id] = task;
            }
        }
    }
}
