/*
 * Game configuration from JSON: boss data by name, available spawning set names, spawning sets by
 * name, and separate spawn set updates.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;
namespace Alsanor.Hex4
{
    public interface IGameConfig
    {

        List<BossData> bosses { get; }

        void Update(JSONNode data);

        BossData GetBoss(string name);

		List<string> availableSpawningSets { get; }

        GameConfig.SpawingSet GetSpawiningSet(string name);

		void UpdateSpawnSets(JSONNode spawnSetsNode);
    }
}
