/*
 * Update fills one album from a config row, using 0, empty strings or Task_Main for absent keys,
 * and builds a new mailIds list on every call. TaskConfig creates one instance per row of its
 * content array and stores it by id, so a later row with the same id replaces an earlier one.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// One album: up to four task items (task1..task4), the mails sent when all are done, and the
    /// mail of its share reward.
    /// </summary>
    public class Task : ITask
    {
        public enum TaskType
        {
            Task_Main = 1,
            Task_Event = 2,
        }

        public int id { get; set; }
        public int pageNum { get; set; }
        /// <summary>
        /// Holds a TaskType value as a plain int; TaskConfig.GetTasksByType compares it against the
        /// cast enum.
        /// </summary>
        public int taskType { get; set; }
        public string icoName { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
        public int task1 { get; set; }
        public int task2 { get; set; }
        public int task3 { get; set; }
        public int task4 { get; set; }
        public List<string> mailIds { get; set; }
        public string sharereward { get; set; }
        public string title { get; set; }

        public void Update(JSONNode data)
        {
            id = data.GetInt("id", 0);
            pageNum = data.GetInt("page_num", 0);
            taskType = data.GetInt("task_type", (int)TaskType.Task_Main);
            icoName = data.GetString("ico_name", string.Empty);
            name = data.GetString("name", string.Empty);
            desc = data.GetString("desc", string.Empty);
            task1 = data.GetInt("task1", 0);
            task2 = data.GetInt("task2", 0);
            task3 = data.GetInt("task3", 0);
            task4 = data.GetInt("task4", 0);
            mailIds = new List<string>();
            // mail_ids is comma-separated; entries are trimmed and blanks dropped, so " 3, ,5"
            // gives ["3", "5"] and an absent key gives an empty list.
            foreach (string mailId in data.GetString("mail_ids", string.Empty).Split(','))
            {
                if (!string.IsNullOrEmpty(mailId.Trim()))
                {
                    mailIds.Add(mailId.Trim());
                }
            }
            sharereward = data.GetString("sharereward", string.Empty);
            title = data.GetString("title", string.Empty);
        }
    }
}
