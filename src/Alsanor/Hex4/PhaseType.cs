namespace Alsanor.Hex4
{
	/// <summary>
	/// The phases of one turn. Members are numbered by declaration order, so inserting one shifts
	/// every later value. That matters wherever a value is stored or compared as a number.
	/// </summary>
	public enum PhaseType
	{
		/// <summary>
		/// None is zero, so a field of this type starts as None.
		/// </summary>
		None,
		ActivatingCompanion,
		ActivatingBoost,
		AdjustRefilledColors, // some special item may influence the refilled items, like uphill item and so on.
		RenderResultingBoard, // board is refilled. update view model, this includes item influences like color changer if applicable, so that items are in the right place.
		RenderInitialBoard, // view is created anew from the board model
		RenderDissolving, // dissolve animations are performed
        RenderRefilling, // items are removed from the board model, view is updated
		LastRenderRefilling, // items are removed from the board model, view is updated
		HandleItems, // items are spawned or die, view model is created, animations are played
		Pausing, // do some jobs when the game is paused
		Quitting, // do some jobs when the game is quitted, like save current board data
		Ready, // turn phase has completed, ready to let user throw the next move
		ReceivingInput, // user is making his move
		RenderSnappingIn, // user made a swap that is valid: play part 2 of the swap animation
		RenderSnappingBack, // user made a swap that was invalid: play the reversed swap animation
		Merging, // play merging animations, where dissolving items glow before dissolving
		CleaningUp, // play end of turn animations, like the hidden item being found
		Winning, // user has won
		Losing, // user has lost
		ResolvingDamage, // user has beaten a boss
		Scoring, // show score change animation for the current swap
		LastHurrahRenderItemPlacing, // pull unmovable items compactly to top of the board, update view, let obstacles do their thing
		LastHurrahHandleItems, // play last hurrah animations
		LastHurrahRenderFireworks,// let fireworks handle their stuff
		LastHurrahScoring, // show last hurrah score animation
		LastHurrahCleanUp, // cleanup
        RenderBoostAnimation, // some boost need to do animation before its activated.
		BossAction,
		RenderMagneto,
		TurnEndActions,
		RenderSpiderViews,
		AutoMerge,
		AutoUseSkill,
		AutoUseSkill_InitItem,
		RenderMagnetBeforeLose,
		LevelEditor,
		Off
	}
}
