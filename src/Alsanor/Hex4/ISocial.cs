/*
 * Holds a single settable flag and, unlike most of its neighbours, is not filled through
 * IUpdateable.
 */
namespace Alsanor.Hex4
{
	public interface ISocial
	{
		bool showPlayWithFriends { get; set; }
	}
}
