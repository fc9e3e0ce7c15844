/*
 * Holds one level's number, score and stars; CopyFrom merges in another record for the same level
 * and keeps the best results.
 */
namespace Alsanor.Hex4
{
	public class LevelData
	{
		public int levelNum;
		public int score;
		public int star;

		// 初始化
		public LevelData(int param_levelNum, int param_score, int param_star)
		{
			levelNum = param_levelNum;
			score = param_score;
			star = param_star;
		}

		public LevelData()
		{
			score = 0;
			star = 0;
			levelNum = 0;
		}

		/// <summary>
		/// The level number is always copied. Example: score 100 and star 2 merged with 80 and 3
		/// gives 100 and 3.
		/// </summary>
		public void CopyFrom(LevelData otherData)
		{
			levelNum = otherData.levelNum;
			if (otherData.score > score) {
				score = otherData.score;
			}

			if (otherData.star > star) {
				star = otherData.star;
			}
		}
	}
}
