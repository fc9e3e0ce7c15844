/*
 * Builds the frame loop of a round. Each system is constructed once, injected and put into a
 * group. Every Add call copies its groups, in argument order, into a new Hex4Phase stored in
 * IGamePhases under its PhaseType. Because the group arrays are reused, one system object serves
 * every phase that lists its group, so any state it keeps carries over when the phase changes. The
 * finish signals chain the phases: after a dissolve, HandleItems leads to Scoring, then
 * CleaningUp, then RenderRefilling and then refilling.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Creates one Hex4Phase per PhaseType, adds the systems each phase runs (in this order every
    /// frame) and sets the signal dispatched once all of them are empty. RenderSnappingIn and
    /// AutoMerge keep onFinish null, so Hex4Phase runs checkSwapping and handleRefilling for them.
    /// Phases without onFinish stay until a command enters another phase.
    /// </summary>
    public class InitGamePhases : Command
    {
        /// <summary>
        /// phases is the registry that Add fills. handleRefilling backs the shared refill signal.
        /// recycle arrives already injected and goes into the remove group as it is.
        /// </summary>
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public HandleRefillingHelper handleRefilling { get; set; }
        [Inject] public RecycleSystem recycle { get; set; }

        /// <summary>
        /// Each of these signals is handed to Add as the onFinish of one or more phases below, so
        /// it is what gets dispatched when such a phase is done.
        /// </summary>
        [Inject] public EnterReceivingInputSignal enterReceivingInput { get; set; }
        [Inject] public EnterHandleItemsSignal enterHandleItems { get; set; }
        [Inject] public EnterScoringSignal enterScoring { get; set; }
        [Inject] public EnterCleanUpSignal enterCleanUp { get; set; }
        [Inject] public EnterRenderRefillingSignal enterRenderRefilling { get; set; }
        [Inject] public EnterHandleEndOfMoveSignal enterHandleEndOfMove { get; set; }
        [Inject] public EnterLoseSignal enterLose { get; set; }
        [Inject] public PrepareNextMoveSignal prepareNextMove { get; set; }
        [Inject] public HandleMagnetoAnimationDoneSignal handleMagnetoAnimationDone { get; set; }
        [Inject] public HandleLastHurrahPhaseSignal handleLastHurrahPhase { get; set; }
        [Inject] public HandleLastHurrahFinishedSignal handleLastHurrahFinished { get; set; }
        [Inject] public LastHurrahHandleItemPlacingSignal lastHurrahHandleItemPlacing { get; set; }

        public override void Execute()
        {
            // Views are created first in every phase, so later systems of the same frame find them.
            IHex4System[] views = {
                Create(new AddItemViewSystem()),
                Create(new DelayedAddItemViewSystem())
            };

            // The object initializer gives RenderLayersSystem its cid and typeIds before Create
            // injects it.
            IHex4System[] draw = {
                Create(new UpdateViewColorSystem()),
                Create(new RenderLayersSystem {
                    cid = CId.BoardItemLayer,
                    typeIds = new int[] { CId.ViewComponent, CId.BoardItemLayer, CId.UpdateLayer }
                }),
                Create(new UpdatePositionSystem()),
                Create(new MoveSystem()),
                Create(new RenderPositionSystem()),
                Create(new RenderOpacitySystem()),
                Create(new RenderItemEventsSystem()),
                Create(new PlaySoundSystem())
            };

            // Holds the phase while views report running animations.
            IHex4System[] wait = { Create(new DelayingFinishingPhaseSystem()) };

            // Removed items are reset after their events were rendered.
            IHex4System[] remove = { Create(new RemoveItemSystem()), recycle };

            // Specials fire, damage is resolved; Damage is read by the magnet and cream systems
            // before ResolveDamageSystem takes it away.
            IHex4System[] items = {
                Create(new ActivateTriggeredSystem()),
                Create(new ExplodingSystem()),
                Create(new BombShootingSystem()),
                Create(new BulletShootingSystem()),
                Create(new CannonShootingSystem()),
                Create(new CrossShootingSystem()),
                Create(new StarShootingSystem()),
                Create(new ColorExplodingSystem()),
                Create(new ColorShootingSystem()),
                Create(new ColorSolvingSystem()),
                Create(new ColorSweepingSystem()),
                Create(new DeactivateMagnetSystem()),
                Create(new StopCreamSpreadingSystem()),
                Create(new ResolveDamageSystem()),
                Create(new ResolveLockDamageSystem()),
                Create(new ResolveBossDamageSystem()),
                Create(new RemoveDeadBossSystem())
            };

            // Runs after the items group in both item-handling phases, and without that group in
            // Scoring and LastHurrahScoring.
            IHex4System[] score = {
                Create(new RegisterObjectivesSystem()),
                Create(new ScoreItemSystem()),
                Create(new ChargingCompanionSystem())
            };

            // Super gems replace the combo centre only after it was scored.
            IHex4System[] superGems = { Create(new CreateSuperGemsSystem()) };

            // Base delays live for one frame of item handling.
            IHex4System[] baseDelay = { Create(new RemoveItemEventsBaseDelaySystem()) };

            // Pipe data is updated only where the board is first drawn or edited:
            // RenderInitialBoard and LevelEditor.
            IHex4System[] pipes = { Create(new UpdatePipeDataSystem()) };
            // PrepareNextMove may spread cream right after the spider, which then renders in
            // RenderResultingBoard, so both phases hand over spider views.
            IHex4System[] spiders = { Create(new HandOverViewsSystem()) };
            IHex4System[] refilled = { Create(new AdjustRefilledColorsSystem()) };
            IHex4System[] merging = { Create(new DelayedMergingSystem()) };
            // Each of these three groups belongs to exactly one phase below.
            IHex4System[] rotate = { Create(new RotateSystem()) };

            // One plain signal serves both refilling phases. Finishing RenderRefilling or
            // AdjustRefilledColors therefore calls handleRefilling.Execute instead of entering a
            // fixed next phase.
            Signal refill = new Signal();
            refill.AddListener(handleRefilling.Execute);

            // phase                                  onFinish                     systems
            Add(PhaseType.None,                        null);
            Add(PhaseType.RenderInitialBoard,          null,                        views, pipes, draw, wait);    // StartGame enters ReceivingInput
            Add(PhaseType.ReceivingInput,              null,                        views, draw, wait);           // input: HandleDragInput, HandleTapInput
            Add(PhaseType.RenderSnappingIn,            null,                        views, draw, wait);           // Hex4Phase: checkSwapping
            // RenderSnappingBack always returns to ReceivingInput, while RenderSnappingIn leaves
            // the next step to Hex4Phase.
            Add(PhaseType.RenderSnappingBack,          enterReceivingInput,         views, draw, wait);
            Add(PhaseType.RenderDissolving,            enterHandleItems,            views, draw, wait);
            Add(PhaseType.Merging,                     enterHandleItems,            views, draw, wait);
            // The two item-handling phases share one group order: items, score, superGems, draw,
            // remove, baseDelay, wait. Moving a group changes what the later groups see in the
            // same frame.
            Add(PhaseType.HandleItems,                 enterScoring,                views, items, score, superGems, draw, remove, baseDelay, wait);
            Add(PhaseType.Scoring,                     enterCleanUp,                views, score, draw, remove, wait);
            Add(PhaseType.CleaningUp,                  enterRenderRefilling,        views, draw, remove, wait);
            Add(PhaseType.RenderRefilling,             refill,                      views, draw, remove, wait);
            // AdjustRefilledColors and AutoMerge put their own group ahead of views and draw.
            // Whatever those systems change is then picked up by the rendering systems in the same
            // frame.
            Add(PhaseType.AdjustRefilledColors,        refill,                      refilled, views, draw, remove, wait);
            Add(PhaseType.AutoMerge,                   null,                        merging, views, draw, remove, wait); // Hex4Phase: handleRefilling
            // RenderResultingBoard, RenderSpiderViews and BossAction all end in prepareNextMove.
            // Only the first two run spiders, between views and draw.
            Add(PhaseType.RenderResultingBoard,        prepareNextMove,             views, spiders, draw, remove, wait);
            Add(PhaseType.RenderSpiderViews,           prepareNextMove,             views, spiders, draw, remove, wait);
            Add(PhaseType.BossAction,                  prepareNextMove,             views, draw, remove, wait);
            // TurnEndActions has only rotate: no views, no drawing and no wait group, so it never
            // holds for view animations.
            Add(PhaseType.TurnEndActions,              enterReceivingInput,         rotate);
            Add(PhaseType.RenderBoostAnimation,        enterHandleItems,            views, draw, wait);
            Add(PhaseType.RenderMagneto,               handleMagnetoAnimationDone,  views, draw, wait);
            Add(PhaseType.RenderMagnetBeforeLose,      enterLose,                   views, draw, wait);
            // ActivatingBoost, ActivatingCompanion, Winning and Losing leave out wait; they only
            // create views and draw.
            Add(PhaseType.ActivatingBoost,             null,                        views, draw);                 // input: boost targets
            Add(PhaseType.ActivatingCompanion,         null,                        views, draw);                 // input: skill confirmation
            Add(PhaseType.AutoUseSkill,                null,                        views, draw, wait);           // skill enters AutoUseSkill_InitItem
            Add(PhaseType.AutoUseSkill_InitItem,       enterHandleEndOfMove,        views, draw, wait);
            Add(PhaseType.Winning,                     null,                        views, draw);
            Add(PhaseType.Losing,                      null,                        views, draw);
            // The four last-hurrah steps after item placing all finish through
            // handleLastHurrahPhase. Only LastRenderRefilling finishes with
            // handleLastHurrahFinished.
            Add(PhaseType.LastHurrahRenderItemPlacing, lastHurrahHandleItemPlacing, views, draw, wait);
            Add(PhaseType.LastHurrahHandleItems,       handleLastHurrahPhase,       views, items, score, superGems, draw, remove, baseDelay, wait);
            Add(PhaseType.LastHurrahScoring,           handleLastHurrahPhase,       views, score, draw, remove, wait);
            Add(PhaseType.LastHurrahRenderFireworks,   handleLastHurrahPhase,       views, draw, wait);
            Add(PhaseType.LastHurrahCleanUp,           handleLastHurrahPhase,       views, draw, remove, wait);
            Add(PhaseType.LastRenderRefilling,         handleLastHurrahFinished,    views, draw, remove, wait);
            Add(PhaseType.LevelEditor,                 null,                        views, pipes, draw);
            // These five, like None, get a phase with no systems and no onFinish.
            Add(PhaseType.Pausing,                     null);
            Add(PhaseType.Quitting,                    null);
            Add(PhaseType.Ready,                       null);
            Add(PhaseType.ResolvingDamage,             null);
            Add(PhaseType.Off,                         null);
        }

        /// <summary>
        /// Fills the system's [Inject] properties through this command's injection binder. It
        /// returns the same object, typed as T, so it drops straight into a group array.
        /// </summary>
        T Create<T>(T system) where T : IHex4System
        {
            injectionBinder.injector.Inject(system);
            return system;
        }

        /// <summary>
        /// Groups are copied system by system, so each phase holds its own list while the system
        /// objects stay shared. With no groups, as for None, the phase gets no systems.
        /// </summary>
        void Add(PhaseType type, Signal onFinish, params IHex4System[][] groups)
        {
            Hex4Phase phase = new Hex4Phase();
            phase.phseType = type;
            phase.onFinish = onFinish;
            foreach (IHex4System[] group in groups)
            {
                foreach (IHex4System system in group)
                {
                    phase.Add(system);
                }
            }
            // Each PhaseType is added exactly once above.
            phases.Add(type, phase);
        }
    }
}
