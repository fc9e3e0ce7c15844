/*
 * Names three prop contexts: before a stage, in-game, and before an activity.
 */
namespace Alsanor.Hex4
{

	public enum PropType {
		PreStart,
		GameInner,
		ActivityPreStart
	}
}
