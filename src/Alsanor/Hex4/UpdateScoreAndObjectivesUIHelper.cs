/*
 * Builds progress for each objective and sends it, with the score and completion, to the game UI.
 * CalcProgressInfo picks one kind of objective in priority order: minimum score, then moves-over,
 * then type and color collection targets. Execute publishes nothing during the RenderInitialBoard
 * phase. Otherwise it fills the injected args object and reuses a cached UGUI event, replacing its
 * list of remaining counts each time.
 */
using System.Collections.Generic;
using Alsanor.Utils;
using Alsanor.Utils.Math;
using calmefen;

namespace Alsanor.Hex4
{
    public class UpdateScoreAndObjectivesUIHelper
    {
        [Inject]
        public IObjectives objectives { get; set; }

        [Inject]
        public IScore score { get; set; }

        [Inject]
        public ILevel levelConfig { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public IColors colors { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public IScoreAndObjectivesUpdatedArgs scoreAndObjectivesArgs { get; set; }

        /// <summary>
        /// 本关的时间或者步骤的分数，步骤达成的道具数
        /// </summary>
        public void Execute()
        {
            IList<ObjectiveProgress> progressInfo = CalcProgressInfo();
            float completionPercentage = round.progress;

            if (phases.currentType != PhaseType.RenderInitialBoard)
            {
                scoreAndObjectivesArgs.progress = progressInfo;
                scoreAndObjectivesArgs.completionPercentage = completionPercentage;

                GamingEventArgs.UpdateObjectiveAndScoreEventArg updateObjectiveAndScoreEvent = GameMediator_UGUI.Instance.updateObjectiveAndScoreEventCache;
                // A new list is assigned on every call because the event object is cached and
                // reused between calls.
                updateObjectiveAndScoreEvent.conditionTotalList = new List<int>();
                foreach (var progress in progressInfo)
                {
                    // The remaining count is clamped at zero; a target of 20 with 23 collected
                    // shows 0.
                    int remaining = progress.target - progress.collected;
                    remaining = remaining > 0 ? remaining : 0;
                    updateObjectiveAndScoreEvent.conditionTotalList.Add(remaining);
                }

                updateObjectiveAndScoreEvent.score = score.amount;
                GameMediator_UGUI.Instance.InvokeEvent(updateObjectiveAndScoreEvent);
            }

            
        }

        IList<ObjectiveProgress> CalcProgressInfo()
        {
            var progress = new List<ObjectiveProgress>();
            // Level info: score objective
            if (levelConfig.minScoreWinningCondition > 0)
            {
                var item = new ObjectiveProgress(score.amount, levelConfig.minScoreWinningCondition);
                item.objectiveIcons.Add("score");
                progress.Add(item);
            }
            // Level info: moves objective
            else if (levelConfig.movesOver)
            {
                // For moves-over levels, the moves played count up toward maxMoves.
                var item = new ObjectiveProgress(round.moves, levelConfig.maxMoves);
                item.objectiveIcons.Add("movesOver");
                item.isHideLabel = true; // only "50/35 moves" don't display
                progress.Add(item);
            }
            else if (levelConfig.typeWinningConditions.Count > 0 ||
                levelConfig.colorWinningConditions.Count > 0)
            {
                foreach (var pair in levelConfig.typeWinningConditions)
                {
                    // The configured type target is raised by any extra condition the round adds
                    // for that type.
                    var target = pair.Value + round.GetExtraWinningCondition(pair.Key); //计算SPIDER
                    // Collected counts come from the objectives service, which is also given the
                    // target.
                    var collected = objectives.GetDisplayTypeNum(pair.Key, target);
                    var item = new ObjectiveProgress(collected, target, pair.Key);
                    progress.Add(item);
                }
                foreach (var pair in levelConfig.colorWinningConditions)
                {
                    // Each color condition has a single amount covering its whole set of colors.
                    var target = pair.amount;
                    var collected = objectives.GetDisplayColorNum(pair.colors, target);
					var item = new ObjectiveProgress(collected, target, pair.colors, colors);
					progress.Add(item);
				}
            }
            return progress;

        }
    }
}
