/*
 * Starts the tile-clear boost with the base steps, then dispatches a signal that marks companion
 * targets for the current boost type.
 */
namespace Alsanor.Hex4
{
	public class ActivateTileClearBoost : ActivateBoost
	{
		public ActivateTileClearBoost() { }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public BoostMarkCompanionTargetsSignal boostMmarkCompanionTargets { get; set; }

		public override void Execute()
		{
			base.Execute();
			boostMmarkCompanionTargets.Dispatch(boost.type);
		}
	}
}
