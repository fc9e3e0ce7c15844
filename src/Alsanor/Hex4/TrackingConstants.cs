namespace Alsanor.Hex4
{

	public static class TrackingConstants
	{
		// funnel export values are not allowed to fit in one byte, so clamp them to have a max of 36
		public const int TRACKING_FUNNEL_LEVEL_MAX = 36;

		/// <summary>
		/// Some item and type constants share a string, for example both lives constants are
		/// "lives", so they cannot be told apart by value.
		/// </summary>
		public const string CURRENCY_TRANSACTION_ITEM_EXTRA_MOVES = "extra_moves";
		public const string CURRENCY_TRANSACTION_ITEM_LIVES = "lives";
		public const string CURRENCY_TRANSACTION_ITEM_CLIMBER_CONTINUE = "climber_continue";

		// the type of item user is spending currency on is in
		public const string CURRENCY_TRANSACTION_TYPE_LIVES = "lives";
		public const string CURRENCY_TRANSACTION_TYPE_IG_BOOST = "ig_boost";
		public const string CURRENCY_TRANSACTION_TYPE_POST_BOOST = "post_boost";

        /// <summary>
        /// Energy and coin use one string for both type and item.
        /// </summary>
        public const string CURRENCY_TRANSACTION_TYPE_ENERGY = "energy";
        public const string CURRENCY_TRANSACTION_ITEM_ENERGY = "energy";

		public const string CURRENCY_TRANSACTION_TYPE_COIN = "coin";
		public const string CURRENCY_TRANSACTION_ITEM_COIN = "coin";

	}

}
