/*
 * Holds settable task data: page, type, icon, texts, task1 to task4, mail ids and a title key. It
 * declares Update(JSONNode) itself instead of extending IUpdateable, so it cannot be passed where
 * an IUpdateable is required.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
	public interface ITask
	{
		int id { get; set; }

		int pageNum { get; set; }

		int taskType { get; set; }

		string icoName { get; set; }

		string name { get; set; }

		string desc { get; set; }
		//任务对应的阶层奖励
		int task1 { get; set; }
		//任务对应的阶层奖励
		int task2 { get; set; }
		//任务对应的阶层奖励
		int task3 { get; set; }
		//任务对应的阶层奖励
		int task4 { get; set; }
		//分享成功后获得的邮件Id
		List<string> mailIds { get; set; }
		//分享reward描述
		string sharereward { get; set; }

		//自定义任务title对应的Table
		string title { get; set; }

		void Update(JSONNode data);
	}
}
