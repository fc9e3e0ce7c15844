/*
 * Maps game signals to the commands they run on this context's command binder, through a small
 * helper that returns each binding for chaining. Execute calls one grouping method after another,
 * covering general, item setup, phase, board, score, flow, companion, last-hurrah, boost and
 * passive-skill commands. Nearly every binding is pooled, so command instances are reused across
 * dispatches instead of being built each time. Unlike the cross-context bindings, none here is
 * marked weak or added to the signal cache.
 */
using strange.extensions.command.impl;
using Alsanor.Strange.Mediators;


namespace Alsanor.Hex4
{
    public class BindGameCommands : Command
    {
        /// <summary>
        /// Each group method only adds bindings and dispatches no signal, so nothing runs until one
        /// of the bound signals is fired.
        /// </summary>
        public override void Execute()
        {
            BindGeneralCommands();
            BindInitItemCommands();
            BindPhaseCommands();
            BindBoardCommands();
            BindScoreCommands();
            BindFlowCommands();
            BindCompanionCommands();
            BindLastHurrahCommands();
            BindBoostCommands();
            BindPassiveSkillCommands();
        }

        /// <summary>
        /// Bindings outside the turn phases: view mediation, cross-context unbinding, board
        /// serialization, tutorial steps and round statistics. UpdateRoundStatsSignal runs the
        /// command named UpdatedRoundStats.
        /// </summary>
        void BindGeneralCommands()
        {
            Bind<MediateViewSignal>().To<MediateView>().Pooled();
            Bind<UnbindCrossContextSignal>().To<UnbindCrossContext>().Pooled();
            Bind<SerializeBoardSignal>().To<SerializeBoard>().Pooled();
            Bind<AdvanceTutorialSignal>().To<AdvanceTutorial>().Pooled();
            Bind<UpdateRoundStatsSignal>().To<UpdatedRoundStats>().Pooled();
        }

        /// <summary>
        /// Item setup covers touches, item initialization, hint preparation and item reset, each
        /// with a single pooled command.
        /// </summary>
        void BindInitItemCommands()
        {
            Bind<AddTouchesSignal>().To<AddTouches>().Pooled();
            Bind<InitItemSignal>().To<InitItem>().Pooled();
            Bind<PrepareHintSignal>().To<PrepareHint>().Pooled();
            Bind<ResetItemSignal>().To<ResetItem>().Pooled();
        }

        /// <summary>
        /// Commands that enter each turn phase, from receiving input through switching, rendering,
        /// scoring, item handling, dissolving, clean-up, refilling and auto-merge. Two signal names
        /// differ from their commands: TurnEndSignal runs TurnEndCommand and
        /// EnterRenderDissolvingSignal runs EnterDissolving.
        /// </summary>
        void BindPhaseCommands()
        {
            Bind<EnterReceivingInputSignal>().To<EnterReceivingInput>().Pooled();
            Bind<EnterSwitcherSystemSignal>().To<EnterSwitcherSystem>().Pooled();
            Bind<UpdatePipeMoveSignal>().To<UpdatePipeMove>().Pooled();
            Bind<EnterRenderResultSignal>().To<EnterRenderResult>().Pooled();
            Bind<TurnEndSignal>().To<TurnEndCommand>().Pooled();
            Bind<EnterScoringSignal>().To<EnterScoring>().Pooled();
            Bind<EnterHandleItemsSignal>().To<EnterHandleItems>().Pooled();
            Bind<EnterRenderDissolvingSignal>().To<EnterDissolving>().Pooled();
            Bind<EnterCleanUpSignal>().To<EnterCleaningUp>().Pooled();
            Bind<EnterRenderRefillingSignal>().To<EnterRenderRefilling>().Pooled();
            Bind<EnterAutoMergeSignal>().To<EnterAutoMerge>().Pooled();
        }

        /// <summary>
        /// Board-level commands, including input handling, item movement, boss actions, spreading
        /// hazards, climbers, magnets, cannons and spawning. PrepareNextMoveSignal starts the
        /// PrepareNextMove command, which dispatches many of the other signals bound in this group.
        /// </summary>
        void BindBoardCommands()
        {
            // Two commands sit on one binding, so each refill dispatch runs both RefillDropItems
            // and RefillTreasureDropItems.
            Bind<RefillDropItemsSignal>().To<RefillDropItems>().To<RefillTreasureDropItems>().Pooled();
            Bind<AddNewItemStackSignal>().To<AddNewItemStack>().Pooled();
            Bind<InitBoardItemStackSignal>().To<InitBoardItemStack>().Pooled();
            Bind<HandleTapInputSignal>().To<HandleTapInput>().Pooled();
            Bind<HandleDragInputSignal>().To<HandleDragInput>().Pooled();
            Bind<HandleEditorDragInputSignal>().To<HandleEditorDragInput>().Pooled();
            Bind<SetSelectionSignal>().To<SetSelection>().Pooled();
            Bind<MoveItemToSignal>().To<MoveItemTo>().Pooled();
            Bind<DelayMoveItemToSignal>().To<DelayMoveItemTo>().Pooled();
            Bind<CreatePossibleMovesSignal>().To<CreatePossibleMoves>().Pooled();
            Bind<HitItemSignal>().To<HitItem>().Pooled();
            Bind<ActivateBossActionSignal>().To<ActivateBossAction>().Pooled();
            Bind<ActivateBossStunnedActionSignal>().To<ActivateBossStunnedAction>().Pooled();
            Bind<FindSolvableColorsSignal>().To<FindSolvableColors>().Pooled();
            Bind<RevertSwappingSignal>().To<RevertSwapping>().Pooled();
            Bind<CleanUpLeakedSignal>().To<CleanUpLeakedComponents>().Pooled();
            Bind<PrepareNextMoveSignal>().To<PrepareNextMove>().Pooled();
            // Not pooled, unlike the bindings around it, so each dispatch builds a fresh
            // EnterHandleEndOfMove; the lose binding below, which runs EnterLoseAfterRender, is
            // not pooled either.
            Bind<EnterHandleEndOfMoveSignal>().To<EnterHandleEndOfMove>();
            Bind<EnterLoseSignal>().To<EnterLoseAfterRender>();
            Bind<HandleCreamSpreadingSignal>().To<HandleCreamSpreading>().Pooled();
            Bind<HandleSpiderSpreadingSignal>().To<HandleSpiderSpreading>().Pooled();
            Bind<HandleSpawnClimberSignal>().To<HandleSpawnClimber>().Pooled();
            Bind<CheckClimberColorsSignal>().To<CheckClimberColors>().Pooled();
            Bind<CheckCreatePossibleMovesSignal>().To<CheckCreatePossibleMoves>().Pooled();
            Bind<CheckForCreamSpreadingSignal>().To<CheckForCreamSpreading>().Pooled();
            // RespawnMagnetsSignal runs the command named ReactivateMagnets; PrepareNextMove
            // dispatches it on turns with no spread and no boss action.
            Bind<RespawnMagnetsSignal>().To<ReactivateMagnets>().Pooled();
            Bind<ShowLightningBoltEffectSignal>().To<ShowLightningBoltEffect>().Pooled();
            Bind<SpawnItemOnColorsSignal>().To<SpawnItemOnColors>().Pooled();
            Bind<MoveBossSignal>().To<MoveBoss>().Pooled();
            Bind<HandleMagnetoAnimationDoneSignal>().To<HandleMagnetoAnimationDone>().Pooled();
            Bind<RotateCannonsSignal>().To<RotateCannons>().Pooled();
            Bind<SpawnItemSignal>().To<SpawnItem>().Pooled();
            Bind<CustomSpawnItemSignal>().To<CustomSpawnItem>().Pooled();
        }

        void BindScoreCommands()
        {
            Bind<AddScoreTextsSignal>().To<AddScoreTexts>().Pooled();
        }

        /// <summary>
        /// Win, loss and last-hurrah completion handling, plus input initialization;
        /// InitInputSignal is dispatched by both StartGame and PrepareNextMove.
        /// </summary>
        void BindFlowCommands()
        {
            Bind<HandleWinSignal>().To<HandleWin>().Pooled();
            Bind<HandleLossSignal>().To<HandleLoss>().Pooled();
            Bind<HandleLastHurrahFinishedSignal>().To<HandleLastHurrahFinished>().Pooled();
            Bind<InitInputSignal>().To<InitInput>().Pooled();
        }

        /// <summary>
        /// Companion color and target marking; ResetCompanionTargetsSignal is dispatched at the
        /// start of every PrepareNextMove run.
        /// </summary>
        void BindCompanionCommands()
        {
            Bind<SetNewCompanionColorSignal>().To<SetNewCompanionColor>().Pooled();
            Bind<MarkCompanionTargetsSignal>().To<MarkCompanionTargets>().Pooled();
            Bind<ResetCompanionTargetsSignal>().To<ResetCompanionTargets>().Pooled();
        }

        /// <summary>
        /// LastHurrahHandleItemPlacing is also bound to StartLastHurrahSignal in
        /// BindCrossContextToGame, so the same command can be reached from either signal.
        /// </summary>
        void BindLastHurrahCommands()
        {
            Bind<HandleLastHurrahPhaseSignal>().To<HandleLastHurrahPhase>().Pooled();
            Bind<LastHurrahHandleItemPlacingSignal>().To<LastHurrahHandleItemPlacing>().Pooled();
        }

        /// <summary>
        /// Boost bindings: activate, handle and accept commands for the tile clear, item swap and
        /// companion-type boosts, handle and accept for hailstorm, a handle command for gem sort,
        /// activation without input, and a reset of the boost selection.
        /// </summary>
        void BindBoostCommands()
        {
            Bind<ActivateTileClearBoostSignal>().To<ActivateTileClearBoost>().Pooled();
            Bind<HandleTileClearBoostSignal>().To<HandleTileClearBoost>().Pooled();
            Bind<AcceptTileClearBoostSignal>().To<AcceptTileClearBoost>().Pooled();
            Bind<HandleHailstormBoostSignal>().To<HandleHailstormBoost>().Pooled();
            Bind<AcceptHailstormBoostSignal>().To<AcceptHailstormBoost>().Pooled();
            Bind<ActivateItemSwapBoostSignal>().To<ActivateItemSwapBoost>().Pooled();
            Bind<HandleItemSwapBoostSignal>().To<HandleItemSwapBoost>().Pooled();
            Bind<AcceptItemSwapBoostSignal>().To<AcceptItemSwapBoost>().Pooled();
            Bind<HandleGemSortBoostSignal>().To<HandleGemSortBoost>().Pooled();
            Bind<ActivateBoostWithoutInputSignal>().To<ActivateBoostWithoutInput>().Pooled();
            Bind<ResetBoostSelectionSignal>().To<ResetBoostSelection>().Pooled();

            Bind<ActivateBoostCompanionTypeSignal>().To<ActivateBoostCompanionType>().Pooled();
            Bind<HandleCompanionTypeBoostSignal>().To<HandleCompanionTypeBoost>().Pooled();
            Bind<AcceptCompanionTypeBoostSignal>().To<AcceptCompanionTypeBoost>().Pooled();
            Bind<AcceptActivateRocketBoostSignal>().To<AcceptActivateRocketBoost>().Pooled();

            // One pooled command per companion effect a boost can trigger. Several signal names
            // differ from their commands, for example BoostInstaBombSignal runs
            // BoostActivateInstaBombCompanion and BoostChangeColorSignal runs
            // BoostColorChangerCompanion.
            Bind<BoostMarkCompanionTargetsSignal>().To<BoostMarkCompanionTargets>().Pooled();
            Bind<BoostActivateBombSignal>().To<BoostActivateBombCompanion>().Pooled();
            Bind<BoostActivateCannonRSignal>().To<BoostActivateCannonCompanion_R>().Pooled();
            Bind<BoostActivateCrossLineSignal>().To<BoostActivateCrossLineCompanion>().Pooled();
            Bind<BoostActivateDoubleBombSignal>().To<BoostActivateDoubleBombCompanion>().Pooled();
            Bind<BoostActivateForceBombSignal>().To<BoostActivateForceBombCompanion>().Pooled();
            Bind<BoostActivateForceRowBulletSignal>().To<BoostActivateForceRowBulletCompanion>().Pooled();
            Bind<BoostActivateLineSignal>().To<BoostActivateLineCompanion>().Pooled();
            Bind<BoostReplaceBombSignal>().To<BoostReplaceBombCompanion>().Pooled();
            Bind<BoostReplaceClimberSignal>().To<BoostReplaceClimberCompanion>().Pooled();
            Bind<BoostReplaceCrossLineSignal>().To<BoostReplaceCrossLineCompanion>().Pooled();
            Bind<BoostReplaceDoubleBombSignal>().To<BoostReplaceDoubleBombCompanion>().Pooled();
            Bind<BoostReplaceLineSignal>().To<BoostReplaceLineCompanion>().Pooled();
            Bind<BoostReplaceRainBombSignal>().To<BoostReplaceRainBombCompanion>().Pooled();
            Bind<BoostReplaceRainBombRSignal>().To<BoostReplaceRainBombCompanion_R>().Pooled();
            Bind<BoostReplaceTriLineSignal>().To<BoostReplaceTriLineCompanion>().Pooled();
            Bind<BoostDissolveDirtSignal>().To<BoostDissolveDirtCompanion>().Pooled();
            Bind<BoostDissolveCreamSignal>().To<BoostDissolveCreamCompanion>().Pooled();
            Bind<BoostActivateCannonSignal>().To<BoostActivateCannonCompanion>().Pooled();
            Bind<BoostActivateAllBombSignal>().To<BoostActivateAllBobmCompanion>().Pooled();
            Bind<BoostDissolveCageSignal>().To<BoostDissolveCageCompanion>().Pooled();
            Bind<BoostChangeAllColorSignal>().To<BoostChangeAllColorCompanion>().Pooled();
            Bind<BoostChangeColorSignal>().To<BoostColorChangerCompanion>().Pooled();
            Bind<BoostInstaBombSignal>().To<BoostActivateInstaBombCompanion>().Pooled();
            Bind<BoostActivateBombClassicSignal>().To<BoostActivateBombClassicCompanion>().Pooled();
            Bind<BoostActivateStarDroidSignal>().To<BoostActivateStarDroidCompanion>().Pooled();
            Bind<BoostActivateMatchoSignal>().To<BoostActivateMatchoCompanion>().Pooled();
            Bind<BoostActivateMagnetoSignal>().To<BoostActivateMagnetoCompanion>().Pooled();
            Bind<BoostActivateSnakeSignal>().To<BoostActivateSnakeCompanion>().Pooled();
            Bind<BoostCompanionChargeSignal>().To<BoostActivateCompanionCharge>().Pooled();
            // ActivateCompanionSignal runs ReplaceSkillBombCompanion.
            Bind<ActivateCompanionSignal>().To<ReplaceSkillBombCompanion>().Pooled();
        }

        /// <summary>
        /// Passive-skill item modification has a single pooled command.
        /// </summary>
        void BindPassiveSkillCommands()
        {
            Bind<PassiveSkillModifyItemSignal>().To<PassiveSkillModifyItem>().Pooled();
        }

        /// <summary>
        /// Shortcut for commandBinder.Bind. It returns the binding itself, so To, Pooled and
        /// further To calls chain onto the same binding.
        /// </summary>
        strange.extensions.command.api.ICommandBinding Bind<T>()
        {
            return commandBinder.Bind<T>();
        }
    }
}
