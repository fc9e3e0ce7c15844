/*
 * Defines user flags with the explicit values one and two, leaving zero unused.
 */
namespace Alsanor.Hex4
{
	public enum UserFlag {
		Invited = 1,
		ShowRename = 2,
	}

}
