/*
 * One weighted treasure box entry, filled from JSON, that links a box id to a reward id.
 */
namespace Alsanor.Hex4
{
	public interface ITreasureBox : IUpdateable
	{
		int id { get; set; }

		int boxId { get; set; }

		int weight { get; set; }

		int repeat_gain { get; set; }

		int rewardId { get; set; }
	}
}
