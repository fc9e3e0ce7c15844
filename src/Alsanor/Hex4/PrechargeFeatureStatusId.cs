/*
 * Lists the precharge states: disabled, enabled, or prefilled with a friend.
 */
namespace Alsanor.Hex4
{
	public enum PrechargeFeatureStatusId
	{
		Disabled,
		Enabled,
		PrefilledWithAFriend
	}
}
