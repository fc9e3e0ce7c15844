/*
 * Recomputes the current level's winning-condition counts from its layer matrices, one item type
 * after another. The boss objective depends on boss cells and on a boss name that the game config
 * knows. Every other type goes through UpdateExplicitObjective, which totals the hitpoints of that
 * type's cells in the given layer. A type whose total is zero is removed from the conditions.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using strange.extensions.command.impl;
    using Services;

    public class UpdateItemObjectiveSettings : Command
    {
        [Inject]
        public ILevelList levelList { get; set; }
        
        [Inject] 
        public IGameConfig gameConfig { get; set; }

        public override void Execute()
        {
            UpdateBossObjective();
			UpdateBackgroundFieldObjective();
            UpdateCreatorObjective();
			UpdateLayeredObjective();
			UpdateCagedObjective();
			UpdateTapeObjective();
			UpdateDirtObjective();
			UpdateBrickObjective();
        }


		void UpdateBossObjective()
		{
			LevelMatrix levelMatrix = GetMatrix("items");
			int countOfBosses = levelMatrix.GetCountOf('$');
			ILevel level = levelList.level;
			IDictionary<ItemTypeId, int> typeWinningConditions = level.typeWinningConditions;

			// With no '$' cell or no boss name, the boss objective is dropped. Otherwise it is 1
			// when the config finds the named boss and 0 when it does not.
			if(countOfBosses == 0 || string.IsNullOrEmpty(level.bossName))
			{
				typeWinningConditions.Remove(ItemTypeId.Boss);
			}
			else
			{
				BossData boss = gameConfig.GetBoss(level.bossName);
				typeWinningConditions[ItemTypeId.Boss]=boss != null ? 1 : 0;
			}
		}

		void UpdateBackgroundFieldObjective()
		{
			// Only this call passes true, so background fields become an objective whenever any
			// are present. The other types are recounted only if they already have a positive
			// count.
			this.UpdateExplicitObjective(ItemTypeId.BackgroundField,
				"fields",
				"X",
				true);
		}

		void UpdateCreatorObjective()
		{
			this.UpdateExplicitObjective(ItemTypeId.Creator,
				"fields",
				"C",
				false);
		}
			
		void UpdateLayeredObjective()
		{
			this.UpdateExplicitObjective(ItemTypeId.Layered,
				"items",
				"=",
				false);
		}

		void UpdateCagedObjective()
		{
			this.UpdateExplicitObjective(ItemTypeId.Caged,
				"covers",
				"#",
				false);
		}

		void UpdateTapeObjective()
		{
			this.UpdateExplicitObjective(ItemTypeId.Tape,
				"covers",
				"J",
				false);
		}
       
		void UpdateDirtObjective()
		{
			this.UpdateExplicitObjective(ItemTypeId.Dirt,
				"items",
				"d",
				false);
		}

		void UpdateBrickObjective()
		{
			this.UpdateExplicitObjective(ItemTypeId.Bricks,
				"covers",
				"U",
				false);
		}
		
		void UpdateExplicitObjective(ItemTypeId typeId, string layerId, string configString, bool isAlwaysObjectiveWhenPresent=false)
		{
			ILevel level = levelList.level;
			UpdateExplicitObjective(level,typeId,layerId,configString,isAlwaysObjectiveWhenPresent);
		}
			
		LevelMatrix GetMatrix(string layerId)
		{
			ILevel level = levelList.level;
			LevelMatrix types = level.GetMatrix(layerId, "types");
			return types;
		}
			
		/// <summary>
		/// Being static, it takes the level explicitly, and a null level only logs a warning.
		/// configString must not be empty, because only its first character is matched against the
		/// types matrix.
		/// </summary>
		public static void UpdateExplicitObjective(ILevel level, ItemTypeId typeId, string layerId, string configString, bool isAlwaysObjectiveWhenPresent=false)
		{
			if(level == null)
			{
				Log.Warning("Level not set !", string.Empty);
				return;
			}
			IDictionary<ItemTypeId, int> typeWinningConditions = level.typeWinningConditions;
			int value;
			typeWinningConditions.TryGetValue(typeId,out value);

            char key = configString[0];
			if(value > 0 || isAlwaysObjectiveWhenPresent)
			{
				LevelMatrix matrix       = level.GetMatrix(layerId, "types");
				LevelMatrix hitpoints    = level.GetMatrix(layerId, "hitpoints");
				int count = 0;

                for (int y = 0; y < matrix.height; y++)
                {
                    for (int x = 0; x < matrix.width; x++)
                    {
                        if (matrix.Get(x, y) == key)
                        {
                            char hitpointsValue = hitpoints.Get(x, y);
                            // Only hitpoint digits '1' to '9' count; '0' and other characters add
                            // nothing. Example: three matching cells with '2', '3' and '0' give a
                            // count of 5.
                            if (hitpointsValue > '0' && hitpointsValue <= '9')
                            {
                                count += hitpointsValue - '0';
                            }
                        }
                    }
                }

				if(count == 0)
				{
					typeWinningConditions.Remove(typeId);
				}
				else
				{
					typeWinningConditions[typeId] = count;
				}
			}
			else
			{
				typeWinningConditions.Remove(typeId);
			}
		}
    }
}
