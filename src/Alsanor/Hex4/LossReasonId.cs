namespace Alsanor.Hex4
{

	/// <summary>
	/// Why a round was lost. None is zero, so an unset field reads as None.
	/// </summary>
	public enum LossReasonId
	{
		None, // no reason
		OutOfMoves, // player has no moves left
		ClimberReachedTop, // the climber item has climbed to its end position
		NoMovePossible // there is no function starting item left or no free spot for pop out
	}
}
