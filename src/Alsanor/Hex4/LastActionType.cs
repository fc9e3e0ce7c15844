namespace Alsanor.Hex4
{
	/// <summary>
	/// Records which kind of player input started the current turn.
	/// </summary>
	public enum LastActionType
	{
		Swap, // user made a move
		UseCompanion, // user used a companion
        UseBoost, // user used a boost
	}
}
