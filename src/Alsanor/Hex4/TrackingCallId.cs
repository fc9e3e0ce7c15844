/*
 * Lists tracking call kinds; values run from zero in declaration order, so inserting a member
 * renumbers every later one.
 */
namespace Alsanor.Hex4
{
	// called by Tracking.Track
	public enum TrackingCallId
	{
		AppInstalls,
		AppLogins,
		SessionEnd,
		StartOfRound,
		EndOfRound,
		Funnel,
		PayTransaction,
		Facebook,
		RequestSend,
		RequestResponded,
		HardCurrencyTransaction,
		Gacha,
		Payment,
		Boosts,
		Mission,
		Force_Update,
		Puzzle,
		SOCIAL,
		Change_Lang,

	}
}
