/*
 * Exposes the signals for going to and returning from the background, plus the service's state and
 * mode. State is read-only, while mode can also be set.
 */
namespace Alsanor.Hex4
{
	public interface ILifeCycleService
	{
		AwakeFromBackgroundSignal awakeFromBackgroundSignal { get; set; }
		GoToBackgroundSignal goToBackgroundSignal { get; set; }

		LifeCycleService.State state { get; }
		LifeCycleService.Mode mode { get; set; }
	}
}
