using System.Collections.Generic;
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Hex4AI
{
    /// <summary>
    /// Plays a level AIManager loaded, once it has loaded: the AI helpers get this level's models,
    /// the level starts as the start pop-up and the loading step start it for a player (no start
    /// items, the puzzle effects pooled, then HUD and skill bar open and StartGameSignal), and
    /// AIDrag moves whenever the board takes input. The round is over when it is lost, or won and
    /// its match ended after the last hurrah: the row is written, then the game removed and the
    /// next round loaded. Outside an AI run it does nothing.
    /// </summary>
    public class PlayAIRound : Command
    {
        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public ITickService tickService { get; set; }

        [Inject]
        public StartGameSignal startGame { get; set; }

        [Inject]
        public GameEndedSignal gameEnded { get; set; }

        [Inject]
        public RemoveGameSignal removeGame { get; set; }

        private bool _started;
        private bool _matchEnded;

        public override void Execute()
        {
            if (!AIManager.isAIRun)
            {
                return;
            }
            injectionBinder.injector.Inject(AIDrag.Instance);
            injectionBinder.injector.Inject(AITrackWriter.Instance);
            injectionBinder.injector.Inject(AILevelObjectiveTrack.Instance);
            injectionBinder.injector.Inject(AIExcuteBomb.Instance);
            injectionBinder.injector.Inject(AIExcuteNormalCombo.Instance);
            AILevelObjectiveTrack.Instance.InitObjectiveCount();

            GameMediator_UGUI.Instance.SetSeletectedStartItemID(new List<int>());
            GameObjectAndAssetBundleManager.Instance.InitPuzzleEffectPool();

            Retain();
            _started = false;
            _matchEnded = false;
            gameEnded.AddListener(OnGameEnded);
            tickService.onFrameUpdate += OnFrameUpdate;
        }

        private void OnGameEnded()
        {
            _matchEnded = true;
        }

        private void OnFrameUpdate(float deltaTime)
        {
            if (!_started)
            {
                if (GameObjectAndAssetBundleManager.Instance.isPuzzleEffectPreloadOK)
                {
                    _started = true;
                    this.InvokeEvent(new UIEventArgs.LoadLevelCompleteArg());
                    startGame.Dispatch();
                }
                return;
            }
            PhaseType phase = phases.currentType;
            BoardView boardView = GameMediator_UGUI.Instance.boardView;
            if (phase == PhaseType.ReceivingInput && boardView != null && boardView.acceptingInput)
            {
                AIManager.Instance.TriggerDrag();
            }
            else if (phase == PhaseType.Losing || (phase == PhaseType.Winning && _matchEnded))
            {
                tickService.onFrameUpdate -= OnFrameUpdate;
                gameEnded.RemoveListener(OnGameEnded);
                AIManager.Instance.WriteLevelTrack(phase == PhaseType.Winning);
                // The level is left seconds later, as a player leaves its end screen once the
                // animations of the end are over; the next round loads after the removed level's
                // objects are gone at the end of that frame.
                RemoveGameSignal remove = removeGame;
                Loom.QueueOnMainThread(remove.Dispatch, 3f);
                Loom.QueueOnMainThread(AIManager.Instance.LoadLevelLoop, 3.1f);
                Release();
            }
        }
    }
}
