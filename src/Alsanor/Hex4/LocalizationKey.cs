/*
 * Collects the game's localization keys as compile-time string constants, grouped by screen or
 * feature: dialogs, HUD, companions, buttons, objectives, boosts, precharge, social sharing, talk
 * lines and identity conflicts. Only the string value is used at lookup, and in several places it
 * differs from the constant's name, so it must match the table entry exactly as written. Because
 * these are const fields, C# copies each value into every referencing assembly at compile time, so
 * a changed value takes effect only after those callers are rebuilt. Values ending in an
 * underscore are prefixes, not full keys.
 */
namespace Alsanor.Hex4
{

	// This class simply defines various localization constants. All magic strings in localization statements
	// should be moved here.
	public static class LocalizationKey
	{
		public const string UI_QUIT_TITLE = "ui_quit_title";
		public const string UI_QUIT_TEXT = "ui_quit_text";

		public const string UI_PAUSE_TITLE = "ui_pause_title";

        /// <summary>
        /// Its value is the same key string as UI_DEFEAT_TITLE below, so both constants look up one
        /// localization entry, and editing that entry changes both titles.
        /// </summary>
        public const string UI_START_TITLE = "ui_defeat_title";

        /// <summary>
        /// Unlike its neighbours, this value has no ui_ prefix.
        /// </summary>
        public const string UI_EVENT_TITLE = "summer_event_stage_title";


		/// <summary>
		/// UI_HELP_CAPTION_ENERGY is a separate key from UI_HELP_CAPTION, so the energy caption can
		/// be worded on its own.
		/// </summary>
		public const string UI_HELP_TITLE = "ui_help_title";
		public const string UI_HELP_CAPTION = "ui_help_caption";
		public const string UI_HELP_CAPTION_ENERGY = "ui_help_caption_energy";

		public const string UI_LOADING_TITLE = "ui_loading_title";

		public const string UI_ADDLIVES_TITLE = "ui_addlives_title";
		public const string UI_ADDLIVES_BUYLIVES_TEXT = "ui_addlives_buylives_text";
		public const string UI_ADDLIVES_ASKFRIENDS_TEXT = "ui_addlives_askfriends_text";
		public const string UI_ADDLIVES_NEXT_LIFE_IN_TEXT = "ui_addlives_next_life_in_text";

		/// <summary>
		/// The add-energy keys mirror the four add-lives keys one for one and add a fifth key for
		/// the energy-full state.
		/// </summary>
		public const string UI_ADDENERGY_TITLE = "ui_addenergy_title";
		public const string UI_ADDENERGY_BUYENERGY_TEXT = "ui_addenergy_buyenergy_text";
		public const string UI_ADDENERGY_ASKFRIENDS_TEXT = "ui_addenergy_askfriends_text";
		public const string UI_ADDENERGY_NEXT_LIFE_IN_TEXT = "ui_addenergy_next_life_in_text";
		public const string UI_ADDENERGY_ENERGY_FULL = "ui_addenergy_energy_full";

		public const string UI_ENERGYADDED_TITLE = "ui_energyadded_title";
		public const string UI_ENERGYADDED_PURCHASE_SUCCESSFUL_TEXT = "ui_energyadded_purchase_successful_text";

		/// <summary>
		/// Despite PREFIX in its name, the value has no trailing underscore and is a complete key.
		/// </summary>
		public const string UI_ENERGY_PREFIX = "ui_energy_prefix";

		public const string UI_ADDCOIN_NO_MORE = "ui_addcoin_no_more";
		/// <summary>
		/// UI_ADDCOIN_MORE maps to ui_anything_more, so a search for an addcoin key will not find
		/// it.
		/// </summary>
		public const string UI_ADDCOIN_MORE = "ui_anything_more";

		public const string UI_ADDCURRENCY_CAPTION = "ui_addcurrency_caption";
		/// <summary>
		/// The value ends in disabled while the constant name ends in DISABLE; only the value has
		/// to match the table.
		/// </summary>
		public const string UI_ADDCURRENCY_PAYMENT_DISABLE = "ui_addcurrency_payment_disabled";

		public const string UI_LIVESADDED_TITLE = "ui_livesadded_title";
		public const string UI_LIVESADDED_PURCHASE_SUCCESSFUL_TEXT = "ui_livesadded_purchase_successful_text";

		public const string UI_APPHUD_LIVES_FULL = "ui_apphud_lives_full";

		public const string UI_GAMEHUD_MOVES = "ui_gamehud_moves";
		public const string UI_GAMEHUD_OBJECTIVE = "ui_gamehud_objective";

		/// <summary>
		/// Title and text each come in a plain and an _ALMOST variant, four keys in all, plus a
		/// separate key for the moves label.
		/// </summary>
		public const string UI_EXTRAMOVES_TITLE = "ui_extramoves_title";
		public const string UI_EXTRAMOVES_MOVES = "ui_extramoves_moves";
		public const string UI_EXTRAMOVES_TITLE_ALMOST = "ui_extramoves_title_almost";
		public const string UI_EXTRAMOVES_TEXT = "ui_extramoves_text";
		public const string UI_EXTRAMOVES_TEXT_ALMOST = "ui_extramoves_text_almost";

		/// <summary>
		/// The climber-continue buttons are further down, under BUTTON_CLIMBERCONTINUE_.
		/// </summary>
		public const string UI_CLIMBERCONTINUE_TITLE = "ui_climbercontinue_title";
		public const string UI_CLIMBERCONTINUE_CAPTION = "ui_climbercontinue_caption";
		public const string UI_CLIMBERCONTINUE_CALLTOACTION = "ui_climbercontinue_calltoaction";

		public const string UI_VICTORY_TITLE = "ui_victory_title";
		public const string UI_VICTORY_BUBBLE = "ui_victory_bubble";
		public const string UI_VICTORY_REFILL_BADGE = "ui_victory_refill_badge";

		public const string UI_SURRENDER_TITLE = "ui_surrender_title";
		public const string UI_SURRENDER_BUBBLE = "ui_surrender_bubble";
		public const string UI_SURRENDER_TEXT = "ui_surrender_text";

		/// <summary>
		/// Shares its key string with UI_START_TITLE above.
		/// </summary>
		public const string UI_DEFEAT_TITLE = "ui_defeat_title";
		public const string UI_DEFEAT_BUBBLE = "ui_defeat_bubble";

		/// <summary>
		/// Each activation prompt is ui_companion_activate_ followed by the companion kind in lower
		/// case.
		/// </summary>
		public const string UI_COMPANION_ACTIVATE_COLORCHANGER = "ui_companion_activate_colorchanger";
		public const string UI_COMPANION_ACTIVATE_COLORCOLLECT = "ui_companion_activate_colorcollect";
		public const string UI_COMPANION_ACTIVATE_INSTABOMB = "ui_companion_activate_instabomb";
		public const string UI_COMPANION_ACTIVATE_BOMBCLASSIC = "ui_companion_activate_bombclassic";
		public const string UI_COMPANION_ACTIVATE_STARDROID = "ui_companion_activate_stardroid";
		public const string UI_COMPANION_ACTIVATE_MAGNETO = "ui_companion_activate_magneto";
		public const string UI_COMPANION_ACTIVATE_COLUMNBURSTER = "ui_companion_activate_columnburster";
		public const string UI_COMPANION_ACTIVATE_ROWBURSTER = "ui_companion_activate_rowburster";
		public const string UI_COMPANION_ACTIVATE_SNAKE = "ui_companion_activate_snake";
		public const string UI_COMPANION_FULL_CHARGED_GHOST_TEXT = "ui_companion_full_charged_ghost_text";
		public const string UI_COMPANION_ACTIVATE_COLOR_LIMITER = "ui_companion_activate_color_limiter";
		public const string UI_COMPANION_ACTIVATE_MATCHO = "ui_companion_activate_matcho";
		/// <summary>
		/// Singular and plural texts are separate keys for both the color limiter and matcho
		/// running counters; the caller picks one from each pair.
		/// </summary>
		public const string UI_COMPANION_RUNNING_COLOR_LIMITER_SINGULAR = "ui_companion_running_color_limiter_singular";
		public const string UI_COMPANION_RUNNING_COLOR_LIMITER_PLURAL = "ui_companion_running_color_limiter_plural";
		public const string UI_COMPANION_RUNNING_MATCHO_SINGULAR = "ui_companion_running_matcho_singular";
		public const string UI_COMPANION_RUNNING_MATCHO_PLURAL = "ui_companion_running_matcho_plural";



		public const string UI_WONBANNER_TITLE = "ui_wonbanner_title";

		public const string UI_CONNECT_TITLE = "ui_connect_title";
		public const string UI_CONNECT_CAPTION = "ui_connect_caption";
		public const string UI_CONNECT_PREFILL = "ui_connect_prefill";

		public const string UI_SETTINGS_TITLE = "ui_settings_title";
		public const string UI_SETTINGS_SUBTITLE = "ui_settings_subtitle";
		public const string UI_SETTINGS_LEFT_OPTION = "ui_settings_left_option";
		public const string UI_SETTINGS_RIGHT_OPTION = "ui_settings_right_option";
		public const string UI_SETTINGS_SOUND_OPTION = "ui_settings_sound_option";
		public const string UI_SETTINGS_MUSIC_OPTION = "ui_settings_music_option";
		public const string UI_SETTINGS_LIVESFULL_OPTION = "ui_settings_livesfull_option";
		public const string UI_SETTINGS_REMINDERS_OPTION = "ui_settings_reminders_option";

		public const string UI_INBOX_TITLE = "ui_inbox_title";

		public const string UI_HIGHSCORE_TITLE = "ui_highscore_title";
		public const string UI_HIGHSCORE_SENDALL = "ui_highscore_sendall";

		public const string UI_UPDATE_TITLE = "ui_update_title";
		public const string UI_UPDATE_UPDATE = "ui_update_update";
		public const string UI_UPDATE_POSTPONE = "ui_update_postpone";
		public const string UI_UPDATE_CAPTION = "ui_update_caption";

		public const string UI_PURCHASE_IN_PROGRESS_INFO = "ui_purchase_in_progress_info";
		public const string UI_PURCHASE_FAILED_TITLE = "ui_purchase_failed_title";
		public const string UI_PURCHASE_FAILED_INFO = "ui_purchase_failed_info";
		public const string UI_PURCHASE_SUCCESSFUL_TITLE = "ui_purchase_successful_title";
		public const string UI_PURCHASE_SUCCESSFUL_INFO = "ui_purchase_successful_info";

		public const string UI_RATE_US_TITLE = "ui_rate_us_title";
		public const string UI_RATE_US_CAPTION = "ui_rate_us_caption";

		public const string UI_WORLDMAP_COMING_SOON = "ui_worldmap_coming_soon";
        
        /// <summary>
        /// Both values end in an underscore, so a suffix is appended to them to form the full key.
        /// </summary>
        public const string UI_MFS_TITLE_ = "ui_mfs_title_";
		public const string UI_MFS_BUTTON_ = "ui_mfs_button_";

        /// <summary>
        /// The intro screen's play and login buttons are BUTTON_NEWINTRO_PLAY and
        /// BUTTON_NEWINTRO_LOGIN below.
        /// </summary>
        public const string UI_NEWINTRO_LOGIN_INCENTIVE = "ui_newintro_login_incentive";

		public const string BUTTON_BUYLIVES = "button_buylives";

		public const string BUTTON_EXTRAMOVES_BUYMOVES = "button_extramoves_buymoves";
		public const string BUTTON_EXTRAMOVES_CONTINUE = "button_extramoves_continue";

		public const string BUTTON_CLIMBERCONTINUE_BUYCONTINUE = "button_climbercontinue_buycontinue";
		public const string BUTTON_CLIMBERCONTINUE_CONTINUE = "button_climbercontinue_continue";

		/// <summary>
		/// The value is spelled aksfriends, unlike ASKFRIENDS in the name, and must stay as written
		/// to match the table.
		/// </summary>
		public const string BUTTON_ASKFRIENDS_LIVES = "button_aksfriends_lives";
        
        public const string BUTTON_NEWINTRO_PLAY = "button_newintro_play";
        public const string BUTTON_NEWINTRO_LOGIN = "button_newintro_login";
		public const string BUTTON_ADDCURRENCY_RETRY = "button_addcurrency_retry";

		/// <summary>
		/// These generic button labels are shared across dialogs, unlike the dialog-specific
		/// BUTTON_ keys above.
		/// </summary>
		public const string BUTTON_OK = "button_ok";
		public const string BUTTON_CANCEL = "button_cancel";
		public const string BUTTON_QUIT = "button_quit";
		public const string BUTTON_RESUME = "button_resume";
		public const string BUTTON_LOADING = "button_loading";
		public const string BUTTON_PLAY = "button_play";
		public const string BUTTON_CONTINUE = "button_continue";
		public const string BUTTON_NEXT = "button_next";
		public const string BUTTON_REPLAY = "button_replay";
		public const string BUTTON_RETRY = "button_retry";
		public const string BUTTON_ACTIVATE = "button_activate";
		public const string BUTTON_LOGIN = "button_login";
		public const string BUTTON_LOGOUT = "button_logout";
		public const string BUTTON_ACCEPT = "button_accept";
		public const string BUTTON_SELECTALL = "button_selectall";

		public const string BUTTON_RATE_US = "button_rate_us";
		public const string BUTTON_DECLINE = "button_decline";
		public const string BUTTON_SEND = "button_send";

		public const string OBJECTIVE_COLLECT = "objective_collect";
		public const string OBJECTIVE_COINS = "objective_coins";
        public const string OBJECTIVE_CLEAR = "objective_clear";
        public const string OBJECTIVE_SCORE = "objective_score";
		public const string OBJECTIVE_LABEL = "objective_label";
		public const string OBJECTIVE_BOSS = "objective_boss";

		/// <summary>
		/// The value ends in an underscore, so it is a prefix for color keys rather than a key on
		/// its own.
		/// </summary>
		public const string COLOR = "color_";

		/// <summary>
		/// UI_COMPANION_LABEL is a full key, while UI_COMPANION_TYPE is the same string with a
		/// trailing underscore, used as a prefix.
		/// </summary>
		public const string UI_COMPANION_LABEL = "ui_meowpower";
		public const string UI_COMPANION_TYPE = "ui_meowpower_";

		public const string UI_STAR_TARGET = "ui_star_target";
		public const string UI_FRIEND_SCORE_TARGET = "ui_friend_score_target";
		public const string UI_SCORE_TARGET = "ui_score_target";
		public const string UI_SCORE = "ui_score";

        public const string THOUSANDS_SEPARATOR = "thousands_separator";


		//Hint
		public const string HINT_MATCH_CORRECT_AMOUNT = "hint_match_correct_amount";


		//UI_Boost
		public const string UI_BOOST_PURCHASE_TITLE = "ui_boost_purchase_title";
		public const string UI_BOOST_PURCHASE_TIMER_HOURS_MINUTES_SECONDS = "ui_boost_purchase_timer_hours_minutes_seconds";
		/// <summary>
		/// UI_BOOST_INFO and UI_BOOST_NAME have no ui_ part in their values and both end in an
		/// underscore as prefixes.
		/// </summary>
		public const string UI_BOOST_INFO = "boosts_info_";
		public const string UI_BOOST_NAME = "boosts_name_";
		public const string UI_BOOST_PURCHASE_NO_TIMER = "ui_boost_purchase_no_timer";
		public const string UI_BOOST_PURCHASE_PACKAGE_SIZE = "ui_boost_purchase_package_size";

		public const string UI_BOOSTSHOP_TITLE = "ui_boostshop_title";
		public const string UI_BOOSTSHOP_INVENTORY = "ui_boostshop_inventory";
		public const string UI_BOOSTSHOP_ASK_FOR_HELP = "ui_boostshop_ask_for_help";
		public const string UI_BOOSTSHOP_SUCCESS_TITLE = "ui_boostshop_success_title";
		public const string UI_BOOSTSHOP_SUCCESS_INFO = "ui_boostshop_success_info";
		public const string UI_BOOSTSHOP_SUCCESS_CONTINUE = "ui_boostshop_success_continue";
		/// <summary>
		/// The value uses the plural boosts, though the name says BOOST.
		/// </summary>
		public const string UI_BOOST_TIMES = "ui_boosts_times";
		/// <summary>
		/// These are prefixes again: each ends in an underscore and has no ui_ part.
		/// </summary>
		public const string UI_BOOSTS_DESCRIPTION_ = "boosts_description_";
		public const string UI_BOOSTS_BUY_TITLE_ = "boosts_buy_title_";
        /// <summary>
        /// The value is boost_unlocked_title, with singular boost and no ui_ part.
        /// </summary>
        public const string UI_BOOSTS_UNLOCKED_TITLE = "boost_unlocked_title";

		// UI_Boost

		public const string UI_PRECHARGE_TITLE = "ui_precharge_title";
		public const string UI_PRECHARGE_NOT_AVAILABLE = "ui_precharge_not_available";
		/// <summary>
		/// UI_PRECHARGE_AVAILABLE maps to ui_prefill_ask_friends, not to a ui_precharge_ key.
		/// </summary>
		public const string UI_PRECHARGE_AVAILABLE = "ui_prefill_ask_friends";

        

		/// <summary>
		/// Every value in this block ends in an underscore and serves as a prefix.
		/// </summary>
		public const string FB_REQUEST_TITLE_ = "fb_request_title_";
		public const string FB_REQUEST_MESSAGE_ = "fb_request_message_";
		public const string FB_SHARE_STAR_MESSAGE_ = "fb_share_star_message_";
		public const string FB_SHARE_MYPAGE_MESSAGE_ = "fb_share_mypage_message_";

		/// <summary>
		/// These three names lack a trailing underscore, but their values have one, so they are
		/// prefixes like the rest of the block.
		/// </summary>
		public const string FB_SHARE_RANKUP_TITLE = "fb_share_rank_title_";
		public const string FB_SHARE_RANKUP_MESSAGE = "fb_share_rank_message_";
		public const string FB_SHARE_RANKUP_IMAGEURL = "fb_share_rank_img_";

		public const string FB_SHARE_OK_MESSAGE_ = "fb_share_ok_message_";
		public const string FB_SHARE_FAILED_MESSAGE_ = "fb_share_failed_message_";

		public const string START_TALK_UNRECOM = "start_talk_unrecom";
		public const string START_TALK_RECOM = "start_talk_recom";
		/// <summary>
		/// START_SWITCH_BT maps to start_swithbutton exactly as written.
		/// </summary>
		public const string START_SWITCH_BT = "start_swithbutton";
		public const string VICTORY_TALK_RECOM = "victory_talk_recom";
		public const string VICTORY_TALK_UNRECOM = "victory_talk_unrecom";


        public const string UI_IDENTITYCONFLICT_TITLE = "ui_identityconflict_title";
        public const string UI_IDENTITYCONFLICT_DESCRIPTION = "ui_identityconflict_description";
        public const string UI_IDENTITYCONFLICT_CONTINUE = "ui_identityconflict_continue";
        public const string UI_IDENTITYCONFLICT_SWITCH_TO_NEW = "ui_identityconflict_switch_to_new";
        public const string UI_IDENTITYCONFLICT_SWITCH_TO_EXISTING = "ui_identityconflict_switch_to_existing";

		/// <summary>
		/// The name says STATE, but the value is bonus_stage_title.
		/// </summary>
		public const string UI_BONUS_STATE_TITLE = "bonus_stage_title";
	}
}
