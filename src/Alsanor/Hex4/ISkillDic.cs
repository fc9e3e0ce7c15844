/*
 * Keeps skills keyed by int id, fetches one with getSkillByID, and takes an IActivity through
 * UpdateActivityConfig.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ISkillDic : IUpdateable
	{
		IDictionary<int, ISkill> skills{ get; }

		ISkill getSkillByID(int id);

		void UpdateActivityConfig(IActivity activity);
	}
}
