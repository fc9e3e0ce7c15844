/*
 * Base command that applies a chosen boost. It first stops cream spreading and climbing for this
 * turn, then runs the subclass's ProcessBoost. When that returns true outside a tutorial, one use
 * is charged from the user's boost data: free uses are spent first, then owned stock, and paid
 * uses are counted in the round stats. Whatever ProcessBoost returns, the command then clears the
 * selection and refreshes the boost UI. It also marks the round for move recalculation with
 * UseBoost as the last action, saves the user, and enters the next phase, which subclasses may
 * override.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public abstract class AcceptBoost : Command
	{
		protected AcceptBoost(){}

		[Inject]
		public IBoost boost { get; set; }
		[Inject]
		public ICreamSpread viralSpread { get; set; }
		[Inject]
		public IClimber climber { get; set; }
		[Inject]
		public IRound round { get; set; }
		[Inject]
		public EnterHandleItemsSignal enterHandleItems { get; set; }
		[Inject]
		public IUser user { get; set;}
		[Inject]
		public UpdateBoostsUISignal updateBoostUI { get; set; }
		[Inject]
		public SaveUserSignal saveUser { get; set; }
		[Inject]
		public ResetBoostSelectionSignal resetBoostSelection { get; set; }
		[Inject]
		public IGamePhases gamePhases { get; set; }
		[Inject]
		public ITutorial tutorial { get; set; }
		[Inject]
		public IRoundStats roundStats { get; set; }
		
		//EXTRA
		[Inject]
		public IAudioService audioService { get; set; }
		[Inject]
		public ResetCompanionTargetsSignal resetCompanionTargets { get; set; }

		protected abstract BoostType boostType { get; }

		public override void Execute ()
		{
			resetCompanionTargets.Dispatch();

			viralSpread.isSpreading = false;
			climber.shouldClimb = false;

			// Only a true result consumes the boost. A false result still runs the reset, UI, save
			// and phase steps below.
			if(ProcessBoost())
			{
				BoostData data = user.boosts[boost.type];
				if(data == null)
				{
					Log.Error("Boost item null error " + boostType,string.Empty);
				}
				int amount = data.amount;
				// Whether this use was free is recorded before any deduction, so the check at the
				// end can compare against the old amount.
				bool freePlay = data.freeAmount > 0 ? true : false ;
				// During an active tutorial nothing is deducted or counted, but the rest of the
				// flow still runs.
				if (!tutorial.isActive)
				{
					data.useAmount++;

					if(data.freeAmount > 0){
						data.freeAmount--;
					}else{
						data.amount--;
						//round stat
						int outValue = 0;
						// TryGetValue leaves 0 when this boost type has no entry yet, so the first
						// paid use stores 1. Free uses never reach this count.
						roundStats.boostsUsed.TryGetValue(boostType, out outValue);
						roundStats.boostsUsed[boostType] = outValue + 1; //used
						
						//purchas pool check
						if(data.amountPurchased > 0)
						{
							outValue = 0;
							roundStats.purchasedBoostsUsed.TryGetValue(boostType, out outValue);
							roundStats.purchasedBoostsUsed[boostType] = outValue + 1;
							data.amountPurchased--;
						}
					}
				}
				// A free use must leave amount unchanged. For example, if amount was 5 and the
				// free branch ran, anything but 5 here is logged as an error.
				int afterInnerCount = data.amount;
				if(freePlay && amount != afterInnerCount){
					Log.Error("Boost item count changed error " + boostType + " old " + amount + " new " + afterInnerCount,string.Empty);
				}
			}

			resetBoostSelection.Dispatch();
			updateBoostUI.Dispatch(boost.type);

			round.createPossibleMove = true;
			round.lastActionType = LastActionType.UseBoost;

			saveUser.Dispatch(true);

			GotoNextPhase();
		}

		protected abstract bool ProcessBoost();

		protected virtual void GotoNextPhase()
		{
			gamePhases.Enter(PhaseType.RenderBoostAnimation);
		}
	}
}
