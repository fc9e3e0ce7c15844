/*
 * Keeps buff definitions keyed by int id and fetches one by id.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IBuffDic : IUpdateable
	{
		IDictionary<int, IBuff> buffs { get; }
		IBuff getBuffById(int id);

	}
}
