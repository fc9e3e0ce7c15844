/*
 * Collection of puzzle mission configs, with a lookup of a list by type and of a single config by
 * picture id rather than by mission id.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPuzzleMissionConfigList : IUpdateable
	{
		IList<IPuzzleMissionConfig> puzzleMissionConfigs { get; }
		IList<IPuzzleMissionConfig> GetPuzzleMissionListByType(int type);
		IPuzzleMissionConfig GetPuzzleMission(int picId);
	}
}
