/*
 * Maps a level id to a box index. Each ITresureSpawn carries its own levelID and scale, so its
 * GetBoxIndex needs no argument.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface ITreasureSpawnList : IUpdateable
	{
		int GetBoxIndex(int levelId);
	}

	public interface ITresureSpawn : IUpdateable
	{
		string scale { get; set; }

		int levelID { get; set; }

		int GetBoxIndex();
	}
}
