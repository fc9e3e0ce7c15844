using System.Collections.Generic;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Objective lists for screens outside the game context: the level start view, the HUD and
    /// the continue view. Entries are built like the in-game objective display: a score goal, else
    /// a moves-over goal, else one entry per item type and colour goal.
    /// </summary>
    public class LevelObjectiveSingleton
    {
        static LevelObjectiveSingleton _instance;

        public static LevelObjectiveSingleton Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LevelObjectiveSingleton();
                }
                return _instance;
            }
        }

        // Only the fixed colour-to-icon table is used, which every Colors instance holds.
        readonly IColors _colors = new Colors();

        /// <summary>
        /// The goals of the level currently selected in the level list, nothing collected yet.
        /// </summary>
        public IList<ObjectiveProgress> GetLevelInitObjectiveProgress()
        {
            var result = new List<ObjectiveProgress>();
            ILevelList levelList = ModelInstance.Instance.levelListService;
            ILevel level = levelList != null ? levelList.level : null;
            if (level == null)
            {
                return result;
            }

            if (level.minScoreWinningCondition > 0)
            {
                var objective = new ObjectiveProgress(0, level.minScoreWinningCondition);
                objective.objectiveIcons.Add("score");
                objective.displayText = level.minScoreWinningCondition.ToString();
                result.Add(objective);
            }
            else if (level.movesOver)
            {
                var objective = new ObjectiveProgress(0, level.maxMoves);
                objective.objectiveIcons.Add("movesOver");
                objective.displayText = level.maxMoves.ToString();
                objective.isHideLabel = true;
                result.Add(objective);
            }
            else
            {
                foreach (var pair in level.typeWinningConditions)
                {
                    var objective = new ObjectiveProgress(0, pair.Value, pair.Key);
                    objective.displayText = pair.Value.ToString();
                    result.Add(objective);
                }
                foreach (var condition in level.colorWinningConditions)
                {
                    var objective = new ObjectiveProgress(0, condition.amount, condition.colors, _colors);
                    objective.displayText = condition.amount.ToString();
                    result.Add(objective);
                }
            }
            return result;
        }

        /// <summary>
        /// The progress last shown by the running game, each goal labelled with what is still
        /// missing, as the HUD counts it; before the game has shown any, the level's starting
        /// goals.
        /// </summary>
        public IList<ObjectiveProgress> GetLevelCurrentObjectiveProgress()
        {
            UpdateScoreAndObjectivesUIHelper helper = GameMediator_UGUI.Instance.updateScoreAndObjectivesUIHelper;
            if (helper != null && helper.scoreAndObjectivesArgs != null && helper.scoreAndObjectivesArgs.progress != null)
            {
                foreach (ObjectiveProgress objective in helper.scoreAndObjectivesArgs.progress)
                {
                    objective.displayText = System.Math.Max(0, objective.target - objective.collected).ToString();
                }
                return helper.scoreAndObjectivesArgs.progress;
            }
            return GetLevelInitObjectiveProgress();
        }
    }
}
