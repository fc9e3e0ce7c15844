/// <summary>
/// One row of the achievement table as the views and the mediator read it.
/// </summary>
public interface IAchievement
{
	int id { get; }

	string name { get; }

	int type { get; }

	int count { get; }

	int rewardId { get; }

	bool isLimitedTime { get; }

	bool JudgeComplete(int currentCount);
}
