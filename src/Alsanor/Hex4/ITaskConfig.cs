/*
 * Task configuration filled from JSON, where a task is found by id, all tasks are listed as ids,
 * or tasks are filtered by Task.TaskType.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4 {
    public interface ITaskConfig : IUpdateable {
        ITask GetTask(int id);
        List<int> GetTaskItems(int id);
        List<int> GetTasks();
        List<ITask> GetTasksByType(Task.TaskType type);
    }
}
