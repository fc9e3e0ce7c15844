/*
 * Holds two flags requesting a normal spawn or a treasure spawn; Reset clears both.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class Dropping : IDropping
	{
		public Dropping()
		{
		}

		public bool shouldSpawn { get; set; }
		public bool shouldSpawnTreasure { get; set; }

		[PostConstruct]
		public void Reset()
		{
			shouldSpawn = false;
			shouldSpawnTreasure = false;
		}
	}
}
