/*
 * Plain record of one user's stars, name, head and highest level.
 */
namespace Alsanor.Hex4
{
	public class LevelProgressInfo
	{
		public int starsCount;
		public string userID;
		public int headID;
		public string name;
		public int maxLevelID;
	}
}
