/*
 * Starts a companion-type boost with the base steps, then dispatches a signal that marks companion
 * targets for the current boost type.
 */
namespace Alsanor.Hex4
{
	public class ActivateBoostCompanionType : ActivateBoost
	{
		public ActivateBoostCompanionType() { }

		[Inject]
		public BoostMarkCompanionTargetsSignal boostMmarkCompanionTargets { get; set; }

		public override void Execute()
		{
			base.Execute();
			boostMmarkCompanionTargets.Dispatch(boost.type);
		}
	}
}
