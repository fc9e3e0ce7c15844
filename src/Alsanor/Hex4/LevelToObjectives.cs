/*
 * Turns a level's winning conditions into a localized objective description and a list of
 * ObjectiveProgress entries. The first branch that applies picks the description, in the order
 * score, moves-over, item types, colors; after that every type condition and every color condition
 * is appended whatever the branch was. So a score level that also has type conditions yields the
 * score entry followed by one entry per type. LocalizationUtil supplies the text key for an
 * item-type objective.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class LevelToObjectives : strange.extensions.command.impl.Command
    {
        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IList<ObjectiveProgress> objectiveProgressList { get; set; }

        [Inject]
        public ReturnValue<string> objectiveDescription { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public IGameConfig gameConfig { get; set; }

        public override void Execute()
        {
            // Example: minScoreWinningCondition 5000 gives the objective_score text with 5000, a
            // progress of 0 out of 5000, the score icon and the label text 5000.
            if (level.minScoreWinningCondition > 0)
            {
                objectiveDescription.value = localizationService.GetText("objective_score", level.minScoreWinningCondition);
                ObjectiveProgress objectiveProgress = new ObjectiveProgress(0, level.minScoreWinningCondition);
                objectiveProgress.objectiveIcons.Add("score");
                objectiveProgress.displayText = level.minScoreWinningCondition.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }
            else if (level.movesOver)
            {
                objectiveDescription.value = localizationService.GetText("objective_moves_over", level.maxMoves);
                ObjectiveProgress objectiveProgress = new ObjectiveProgress(0, level.maxMoves);
                objectiveProgress.objectiveIcons.Add("movesOver");
                objectiveProgress.displayText = level.maxMoves.ToString();
                // Moves-over entries carry the icon and count but hide their label.
                objectiveProgress.isHideLabel = true;
                objectiveProgressList.Add(objectiveProgress);
            }
            else if (level.typeWinningConditions.Count > 0)
            {
                // When the boss is in the config, its hitpoints replace the Boss target, so the
                // progress entry added below uses them; with no config entry the level's own value
                // stays.
                BossData bossData = gameConfig.GetBoss(level.bossName);

                if (bossData != null)
                {
                    // The keys are copied into a list first, so the loop writes values while
                    // enumerating the copy rather than the live key collection.
                    List<ItemTypeId> itemTypeIds = new List<ItemTypeId>(level.typeWinningConditions.Keys);
                    foreach (var id in itemTypeIds)
                    {
                        if (id == ItemTypeId.Boss)
                        {
                            level.typeWinningConditions[id] = bossData.hitpoints;
                        }
                    }
                }
                List<ItemTypeId> keys = new List<ItemTypeId>(level.typeWinningConditions.Keys);
                // The description depends only on the first key in the collection's order, mapped
                // through GetObjectiveTextKey.
                objectiveDescription.value = localizationService.GetText(LocalizationUtil.GetObjectiveTextKey(keys[0]));
            }
            else if (level.colorWinningConditions.Count > 0)
            {
                objectiveDescription.value = localizationService.GetText("objective_collect");
            }

            foreach (var typeWinningCondition in level.typeWinningConditions)
            {
                int val = typeWinningCondition.Value;
                ObjectiveProgress objectiveProgress = new ObjectiveProgress(0, val, typeWinningCondition.Key);
                objectiveProgress.displayText = val.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }

            foreach (var colorWinningCondition in level.colorWinningConditions)
            {
                int val = colorWinningCondition.amount;
                ObjectiveProgress objectiveProgress = new ObjectiveProgress(0, val, colorWinningCondition.colors, colors);
                objectiveProgress.displayText = colorWinningCondition.amount.ToString();
                objectiveProgressList.Add(objectiveProgress);
            }
        }
    }

    public static class LocalizationUtil
    {
        /// <summary>
        /// The three drop types map to objective_coins, the bomb, rainbow and bullet types to
        /// objective_collect, Boss to objective_boss and every other type to objective_clear.
        /// </summary>
        public static string GetObjectiveTextKey(ItemTypeId key)
        {
            switch (key)
            {
                case ItemTypeId.Drop1:
                case ItemTypeId.Drop2:
                case ItemTypeId.Drop3:
                    return "objective_coins";
                case ItemTypeId.RoundBomb:
                case ItemTypeId.LineBomb:
                case ItemTypeId.TriLineBomb:
                case ItemTypeId.StarBomb:
                case ItemTypeId.DoubleRoundBomb:
                case ItemTypeId.DoubleRainbow:
                case ItemTypeId.RainBomb:
                case ItemTypeId.RainbowBomb:
                case ItemTypeId.RainBullet:
                    return "objective_collect";
                case ItemTypeId.Boss:
                    return "objective_boss";
                default:
                    return "objective_clear";
            }
        }
    }
}
