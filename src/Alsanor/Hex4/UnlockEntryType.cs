namespace Alsanor.Hex4
{
	public enum UnlockEntryType
	{
		// don't use zero as an enum value
		GachaEntry = 1,
		/// <summary>
		/// Explicit values keep the existing numbers stable when entries are added.
		/// </summary>
		MissionEntry = 2,
		ActivityEntry = 3,
		MypageEntry = 4,
		PuzzleEntry = 5,
        EventEntry = 6

	}
}
