namespace Alsanor.Hex4
{
	// essentially IDs that represent certain points in player funnel
	public enum TrackingFunnelId
	{
		/// <summary>
		/// Numbering starts at 2, so 0 and 1 match no funnel point.
		/// </summary>
		start_loading = 2,
		start_loading_ui = 3,
		end_loading = 4,
		tap_start_button = 5,
		skip_opening_movie = 6
	}
}
