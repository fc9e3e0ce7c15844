/*
 * Config entry for unlocking a level: the level number and the friend points and coins it needs.
 */
namespace Alsanor.Hex4
{
	public interface ILevelUnlock : IUpdateable
	{
		int levelNO { get; set; }
		int needFriendPoint { get; set; }
		int needCoin { get; set; }
	}
}
