/*
 * Flags whether new items and treasure should spawn.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public interface IDropping
    {
        bool shouldSpawn { get; set; }
		bool shouldSpawnTreasure { get; set; }
    }
}
