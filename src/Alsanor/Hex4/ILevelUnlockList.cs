/*
 * Collection of level unlock configs, with a lookup of one config by level number.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ILevelUnlockList : IUpdateable
	{
		IList<ILevelUnlock> levelUnlocks { get; }
		ILevelUnlock GetLevelUnlockConfig(int level);
	}
}
