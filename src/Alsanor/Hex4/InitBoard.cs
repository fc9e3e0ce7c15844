/*
 * Three setup commands for a level's board. InitBoard sizes the injected board from the level's
 * width and height. InitAllBoardItems walks every board index and dispatches one add-item-stack
 * signal per cell, then finishes with a single magnet respawn. InitBoostInfo builds the table that
 * gives each boost type its selection count and the signals that activate it, take its input and
 * accept it. It then sets every free boost amount of the user to zero.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Reads board.count when it runs, so a count of zero dispatches nothing, but the magnets are
	/// still respawned.
	/// </summary>
	public class InitAllBoardItems : Command
	{
		#region dependencies
		
		[Inject]
		public IBoard board { get; set; }
		
		[Inject]
		public AddNewItemStackSignal addNewItemStack { get; set; }

		[Inject]
		public RespawnMagnetsSignal respawnMagnets { get; set; }
		
		#endregion	
		
		public InitAllBoardItems()
		{
		}
		
		override public void Execute()
		{
			for (int i = 0; i < this.board.count; i++)
			{
				// The loop index is passed as the board index, so a count of 12 dispatches 0
				// through 11 in ascending order.
				this.addNewItemStack.Dispatch(i);
			}
			// Dispatched once, after the signal for every cell has been sent.
			this.respawnMagnets.Dispatch();
		}
	}
	
	public class InitBoard : Command
	{
		#region dependencies
		
		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public ISettings settings { get; set; }
		
		[Inject]
		public InitItemSignal initItemSignal { get; set; }
		
		[Inject]
		public IRound round { get; set; }
		
		[Inject]
		public ICompanion companion { get; set; }
		
		[Inject]
		public IObjectives objectives { get; set; }
		
		[Inject]
		public IBoss boss { get; set; }

		#endregion	
		
		public InitBoard()
		{
		}
		
		override public void Execute()
		{
			// Passes the level's width and height straight to the board, whose Init decides how
			// they become cells.
			this.board.Init(this.level.width, this.level.height);
		}
	}

	/// <summary>
	/// The dictionary is replaced as a whole on each run, so entries from an earlier run don't
	/// survive.
	/// </summary>
	public class InitBoostInfo : Command
	{
		#region dependencies
		
		/// <summary>
		/// Receives the built table in its info property.
		/// </summary>
		[Inject]
		public IBoost boost { get; set; }
		
		[Inject]
		public IEntityCache cache { get; set; }
		
		/// <summary>
		/// The tile-clear trio; its input signal is also reused by the ActivateRocket entry.
		/// </summary>
		[Inject]
		public ActivateTileClearBoostSignal activateTileClearBoost { get; set; }

		[Inject]
		public HandleTileClearBoostSignal handleTileClearBoost { get; set; }

		[Inject]
		public AcceptTileClearBoostSignal acceptTileClearBoost { get; set; }
		
		/// <summary>
		/// The item-swap trio, used only by the ItemSwap entry, the one entry that needs two
		/// selections.
		/// </summary>
		[Inject]
		public ActivateItemSwapBoostSignal activateItemSwapBoost { get; set; }
		
		[Inject]
		public HandleItemSwapBoostSignal handleItemSwapBoost { get; set; }
		
		[Inject]
		public AcceptItemSwapBoostSignal acceptItemSwapBoost { get; set; }
		
		/// <summary>
		/// Hailstorm has no activate signal of its own and starts through activateBoostWithoutInput
		/// instead.
		/// </summary>
		[Inject]
		public HandleHailstormBoostSignal handleHailstormBoost { get; set; }

		[Inject]
		public AcceptHailstormBoostSignal acceptHailstormBoost { get; set; }

		[Inject]
		public ActivateBoostWithoutInputSignal activateBoostWithoutInput { get; set; }  

		[Inject]
		public IItemFactory itemFactory { get; set; }    

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }
		
		/// <summary>
		/// This trio serves every entry except None, TileClear, ItemSwap, Hailstorm and
		/// ActivateRocket. ActivateRocket borrows only its activation signal.
		/// </summary>
		[Inject]
		public ActivateBoostCompanionTypeSignal activateCompanionTypeBoost { get; set; } 

		[Inject]
		public HandleCompanionTypeBoostSignal handleCompanionTypeBoost { get; set; }
		
		[Inject]
		public AcceptCompanionTypeBoostSignal acceptCompanionTypeBoost { get; set; }

		/// <summary>
		/// Accept signal used by the ActivateRocket entry alone.
		/// </summary>
		[Inject]
		public AcceptActivateRocketBoostSignal acceptActivateRocketBoost { get; set; }

		/// <summary>
		/// Only the free amounts in its boosts collection are touched here.
		/// </summary>
		[Inject]
		public IUser user { get; set; }

		#endregion	

		public InitBoostInfo()
		{
		}
		
		/// <summary>
		/// Builds the boost table from scratch and then zeroes the free boost amounts. The second
		/// step does not read the table, so the two steps don't depend on each other.
		/// </summary>
		override public void Execute()
		{
			// The three signals for BoostType.None are new objects created here rather than
			// injected, so no listener is attached to them when the table is built.
			strange.extensions.signal.impl.Signal nullBoostSignal = new strange.extensions.signal.impl.Signal();
			strange.extensions.signal.impl.Signal<int> doneSignal = new strange.extensions.signal.impl.Signal<int>();
			strange.extensions.signal.impl.Signal nullAcceptSignal = new strange.extensions.signal.impl.Signal();

			// requiredSelections is the per-boost selection count. TileClear has 1 and ItemSwap 2.
			// Hailstorm, ActivateRocket, DissolveCage and CompanionCharge, among others, have 0.
			// ActivateRocket mixes families: it activates through the companion-type signal, takes
			// input through the tile-clear signal and accepts through its own rocket signal. Keys
			// are added through the collection initializer, so listing a BoostType twice throws
			// ArgumentException when Execute runs, and a BoostType left out has no entry at all.
			this.boost.info = new System.Collections.Generic.Dictionary<BoostType, BoostInfo>
			{
				{ BoostType.None,   new BoostInfo{ requiredSelections = 0, handleActivation = nullBoostSignal,       handleInput = doneSignal,               acceptAction = nullAcceptSignal } },
				{ BoostType.TileClear,   new BoostInfo{ requiredSelections = 1, handleActivation = this.activateTileClearBoost,       handleInput = this.handleTileClearBoost,               acceptAction = this.acceptTileClearBoost } },
				{ BoostType.ItemSwap,    new BoostInfo{ requiredSelections = 2, handleActivation = this.activateItemSwapBoost,      handleInput = this.handleItemSwapBoost,                acceptAction = this.acceptItemSwapBoost } },
				{ BoostType.Hailstorm,   new BoostInfo{ requiredSelections = 0, handleActivation = this.activateBoostWithoutInput,    handleInput = this.handleHailstormBoost,               acceptAction = this.acceptHailstormBoost } },
				{ BoostType.S_ActivateBomb,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceBomb,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceBomb_R3_S3,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ActovateDoubleBomb,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceDoubleBomb,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ActivateLine,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceLine,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceLine_S3,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ActivateCrossLine,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceCrossLine,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceTriLine,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceRainBomb,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceRainBomb_R,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceCliber,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ActivateForceBomb,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ActivateForceRowBullet,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.ActivateRocket,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleTileClearBoost,               acceptAction = this.acceptActivateRocketBoost } },
				{ BoostType.S_ActivateCannon_R,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.S_ReplaceLine_RS,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.DissolveDirt,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.DissolveViral,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.ColorChanger,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.ColorCollect,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.InstaBomb,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.BombClassic,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.Magneto,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.ColumnBurster,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				
				{ BoostType.ColorLimiter,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.StarDroid,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.RowBurster,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.Snake,  new BoostInfo{ requiredSelections = 1, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
				{ BoostType.ActivateCannon,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.DissolveCage,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.ActivateBomb,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.ChangeAllColor,  new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },	
				{ BoostType.CompanionCharge, new BoostInfo{ requiredSelections = 0, handleActivation = this.activateCompanionTypeBoost,    handleInput = this.handleCompanionTypeBoost,               acceptAction = this.acceptCompanionTypeBoost } },
			};

			// Resetting free boosters amounts ( no need to complety clean ) 
			foreach(var bData in  user.boosts.Values)
            {
				// The other fields of each record are left as they are, and an empty boosts
				// collection gives the loop nothing to do.
				bData.freeAmount = 0;
            }
		}
	}
}
