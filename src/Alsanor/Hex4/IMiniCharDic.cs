/*
 * Dictionary of mini characters keyed by integer id. It supports lookups by a single id, by a list
 * of ids (returned in a List) and by level.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMiniCharDic : IUpdateable
	{
		IDictionary<int, IMiniChar> miniChars { get; }
		IMiniChar getMiniCharByID(int id);

		List<IMiniChar> GetMiniCharsByID(List<int> ids);

		IMiniChar GetMiniCharByLevel(int level);
	}
}
