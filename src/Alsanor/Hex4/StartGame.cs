/*
 * Starts a level: it stamps and saves the user's last match time, builds objective progress
 * entries, then enters the receiving-input phase, announces the game start and initializes input.
 * The command retains itself and listens for a delayed tutorial-check event. When that event
 * arrives it removes its listeners, advances the tutorial and releases itself.
 */
using System.Collections.Generic;
using calmefen.Base;
using strange.extensions.command.impl;


namespace Alsanor.Hex4
{
    public class StartGame : Command
    {
        [Inject] public InitInputSignal initInput { get; set; }
        [Inject] public ILevelList levelList { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public EnterReceivingInputSignal enterReceivingInput { get; set; }
        [Inject] public GameStartedSignal gameStarted { get; set; }
        [Inject] public AdvanceTutorialSignal advanceTutorial { get; set; }

        [Inject] public PassiveSkillModifyItemSignal passiveSkillModifyItem { get; set; }
        [Inject] public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public IBoss boss { get; set; }

        [Inject] public IObjectives objectives { get; set; }
        [Inject] public IRound round { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public ILevel levelConfig { get; set; }
        [Inject] public IColors colors { get; set; }

        public override void Execute()
        {
            // Retain keeps this command out of the pool after Execute returns, so the callback
            // below can still use its injected signal; the matching Release is in
            // OnDelayCheckTutorialCallBack.
            Retain();
            EventManagerExtensionsClass.AddEvent<GamingEventArgs.DelayCheckTutorialArg>(this, OnDelayCheckTutorialCallBack, false);

            user.lastMatchAt = ThreadSafe.Time.EpochTime();
            saveUser.Dispatch(false);

            InitUIAnimationObjective();

            enterReceivingInput.Dispatch();
            gameStarted.Dispatch();
            initInput.Dispatch();
        }

        private void InitUIAnimationObjective()
        {
            var progressInfos = CalcProgressInfo();
            var progress = round.progress ;
        }

        /// <summary>
        /// Builds at most one kind of objective, checked in this order: a positive minimum score
        /// gives a single score entry; otherwise a moves-over level gives a single moves entry with
        /// its label hidden; otherwise there is one entry per type condition and one per color
        /// condition. With no condition at all the list is empty.
        /// </summary>
        private IList<ObjectiveProgress> CalcProgressInfo()
        {
            var result = new List<ObjectiveProgress>();
            if (levelConfig.minScoreWinningCondition > 0) {
                var objective = new ObjectiveProgress(score.amount, levelConfig.minScoreWinningCondition);
                objective.objectiveIcons.Add("score");
                result.Add(objective);
            } else if (levelConfig.movesOver) {
                var objective = new ObjectiveProgress(round.moves, levelConfig.maxMoves);
                objective.objectiveIcons.Add("movesOver");
                objective.isHideLabel = true;
                result.Add(objective);
            } else if (levelConfig.typeWinningConditions.Count > 0 || levelConfig.colorWinningConditions.Count > 0) {
                foreach (var pair in levelConfig.typeWinningConditions) {
                    var typeCount = objectives.GetTypeCount(pair.Key);
                    // The target is the level's amount plus the round's extra for that type, for
                    // example 20 + 5 = 25.
                    var maxAmount = pair.Value + round.GetExtraWinningCondition(pair.Key);
                    var objectiveProgress = new ObjectiveProgress(typeCount, maxAmount, pair.Key);
                    result.Add(objectiveProgress);
                }

                foreach (var condition in levelConfig.colorWinningConditions) {
                    var count = objectives.GetColorCount(condition.colors);
                    var maxAmount = condition.amount;
                    var objectiveProgress = new ObjectiveProgress(count, maxAmount, condition.colors, colors);
                    result.Add(objectiveProgress);
                }
            }
            return result;
        }

        /// <summary>
        /// RemoveAllEvent drops every event this command registered, so later tutorial-check events
        /// no longer reach it.
        /// </summary>
        public void OnDelayCheckTutorialCallBack(object sender, BaseEventArg arg)
        {
            EventManagerExtensionsClass.RemoveAllEvent(this);
            advanceTutorial.Dispatch();
            Release();
        }
    }
}
