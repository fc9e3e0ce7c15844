/*
 * Checks every level in the level list against the game config and repairs names the config
 * doesn't contain. For each level, CheckBoss and then CheckSpawningSet look the name up and, when
 * it is missing, log an error and replace it with the config's first entry. Each level runs in its
 * own try block, so an exception logs that level's name and id and the loop goes on with the next
 * level.
 */
namespace Alsanor.Hex4
{
    public class CheckLevelsForSanity : strange.extensions.command.impl.Command
    {
        [Inject]
        public ILevelList levels { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        public override void Execute()
        {
            for (int i = 0, c = levels.levels.Count; i < c; i++)
            {
                ILevel level = levels.levels[i];

                try
                {
                    CheckBoss(level, i);
                    CheckSpawningSet(level, i);
                }
                catch(System.Exception e)
                {
                    Log.Info("CHECK LEVELS FAILED FOR " + level.name + " (" + level.id + "), EXCEPTION = " + e.Message);
                }
            }
        }

        void CheckBoss(ILevel level, int number)
        {
            // An empty name or "0" counts as no boss and is left alone; if the config has no
            // bosses, the warning is still logged but the name stays unchanged.
            if (!string.IsNullOrEmpty(level.bossName) && level.bossName != "0" && gameConfig.GetBoss(level.bossName) == null)
            {
                Warn(number, "The boss " + level.bossName + " isn't present in the game.json. Using default value.");

                if (gameConfig.bosses.Count > 0)
                {
                    level.bossName = gameConfig.bosses[0].name;
                }
            }
        }

        void CheckSpawningSet(ILevel level, int number)
        {
            if (gameConfig.GetSpawiningSet(level.spawningSetName) == null)
            {
                Warn(number, "The spawning set " + level.spawningSetName + " isn't present in the game.json. Using default value.");

                if (gameConfig.availableSpawningSets.Count > 0)
                {
                    level.spawningSetName = gameConfig.availableSpawningSets[0];
                }
            }
        }

        /// <summary>
        /// num is the level's index in the list, starting at 0, not its id.
        /// </summary>
        void Warn(int num, string msg)
        {
            Log.Error("Level " + num + " is invalid. " + msg, string.Empty);
        }
    }
}
