/*
 * Holds sprite name strings for board fields, items, covers, bombs, map nodes and UI markers.
 * Values ending in an underscore, such as FIELD, LAYERED_ITEM, CAGED_COVER, TAPE_COVER, KEY and
 * LOCK, read as prefixes rather than whole names. Several constants share a value, so a change to
 * one does not carry over to the others.
 */
namespace Alsanor.Hex4
{
	public class SpriteId
    {
		public const string FIELD = "hex_";
        public const string EXIT_FIELD = "exit";
        /// <summary>
        /// Equals FIELD followed by 0.
        /// </summary>
        public const string ENTER_FIELD = "hex_0";
        /// <summary>
        /// ENTER_FIELD_EDITOR and SPAWN_CLIMBER_FIELD_EDITOR hold the same string.
        /// </summary>
        public const string ENTER_FIELD_EDITOR = "hex_entrance";
        public const string SPAWN_CLIMBER_FIELD_EDITOR = "hex_entrance";

		/// <summary>
		/// Color-specific bomb sprites; BULLET_COLOR_PINK is just pink, the same string as PINK_GEM
		/// below.
		/// </summary>
		public const string BOBM_COLOR_GREEN = "bomb_color_green";
		public const string BULLET_COLOR_BLUE = "bullet_color_blue";
		public const string BULLET_COLOR_PINK = "pink";
		public const string STAR_COLOR_RED = "star_color_red";
		public const string RAINBOW_COLOR_PURPLE = "rainbow_color_purple";
		public const string TRIBULLET_COLOR_YELLOW = "tribullet_color_yellow";

		public const string RED_DROID = "red_droid";
		public const string BOMB = "bomb";
		public const string BULLET = "bullet";
		public const string RAINBOW = "rainbow";
		public const string DOUBLE_BOMB = "doublebomb";
		public const string RAIN_BOMB = "rainbomb";
		public const string RAIN_BULLET = "rainbullet";
		public const string BULLET_BOMB = "bulletbomb";
		public const string DOUBLE_RAINBOW = "doublerainbow";
		public const string BULLET_STAR = "bulletstar";

        /// <summary>
        /// LAYERED_BASE further down equals this prefix plus 2.
        /// </summary>
        public const string LAYERED_ITEM = "layer_";
		public const string ICAN_LAYERED_ITEM = "ican_";
		public const string DIRT_ITEM = "dirt_";

		public const string DROPPING_1_ITEM = "drop1";
		public const string DROPPING_2_ITEM = "drop2";
		public const string DROPPING_3_ITEM = "drop3";

		/// <summary>
		/// The event dropping item uses a currency sprite name, not a drop-numbered one.
		/// </summary>
		public const string EVENT_DROPPING_1_ITEM = "event_currency";

		public const string TREASURE_BOX_DROPPING_1 = "treasure_box_1";
		public const string TREASURE_BOX_DROPPING_2 = "treasure_box_2";
		public const string TREASURE_BOX_DROPPING_3 = "treasure_box_3";

		public const string CAGED_COVER = "caged_";

		public const string SPIDER_CAGED_COVER = "spider_caged_";

		public const string TAPE_COVER = "tape_";
		public const string CREATOR_FIELD = "creator_";
		public const string MAGNET_BACKGROUND = "magnet_bg";
		public const string MAGNET_COVER = "magnet";

		public const string CREAM_ITEM = "cream";
		public const string CREAM_FACTORY_ITEM = "chocolate_machine";

		/// <summary>
		/// RANDOM_GEM is random_color, distinct from the bare random held in RANDOM.
		/// </summary>
		public const string RANDOM_GEM				 = "random_color";
		public const string BLUE_GEM				 = "blue";
		public const string GREEN_GEM				 = "green";
		public const string PINK_GEM				 = "pink";
		public const string PURPLE_GEM				 = "purple";
		public const string RED_GEM					 = "red";
		public const string YELLOW_GEM				 = "yellow";

		public const string GLUE					 = "glue";
		public const string WINDOW					 = "window";
		public const string BLOCKER					 = "blocker";
		public const string SPAWNER					 = "spawner";
		public const string TUTORIAL_COVER			 = "hexwhite";

		/// <summary>
		/// Map node names all end in _noN; unlocked and locked nodes add a word between node and
		/// that ending.
		/// </summary>
		public const string MAP_CURRENT				 = "node_noN";
		public const string MAP_UNLOCKED			 = "node_green_noN";
		public const string MAP_LOCKED				 = "node_cheese_noN";

		public const string SELECTION_HIGHLIGHT = "selection_highlight";

		/// <summary>
		/// EMPTY is the literal word empty, not an empty string.
		/// </summary>
		public const string EMPTY = "empty";

		public const string COMPANION_ICON = "icon_companion_";
		public const string BOSS = "boss";
		public const string LAYERED_BASE = "layer_2";

		public const string PORTAL_ENTRANCE = "portal_entrance";
		public const string PORTAL_EXIT = "portal_exit";
		/// <summary>
		/// Climber names start with a capital; CLIMBER_PURPLE alone spells its color in capitals.
		/// </summary>
		public const string CLIMBER_BLUE = "Climber_Blue";
		public const string CLIMBER_GREEN = "Climber_Green";
		public const string CLIMBER_PURPLE = "Climber_PURPLE";
		public const string CLIMBER_PINK = "Climber_Pink";
		public const string CLIMBER_RED = "Climber_Red";
		public const string CLIMBER_YELLOW = "Climber_Yellow";
		public const string CLIMBER_RANDOM = "Climber_Random";
		
		/// <summary>
		/// Cannon names are underscore-ended prefixes, like the rotating and gem variants below.
		/// </summary>
		public const string CANNON_FIXED = "cannon_fixed_";

		/// <summary>
		/// Stone cover names; STONE_STARBOMB holds stone_cover_starbullet, and BRICKS, unlike its
		/// neighbours, is a prefix.
		/// </summary>
		public const string STONE= "stone";
		public const string STONE_BULLET= "stone_cover_bullet";
		public const string BRICKS = "bricks_";
		public const string STONE_TRIBULLET= "stone_cover_tribullet";
		public const string STONE_STARBOMB= "stone_cover_starbullet";
		public const string STONE_DOUBLE_BOMB= "stone_cover_double_bomb";
		public const string STONE_RAINBOW= "stone_cover_rainbow";
		public const string STONE_DOUBLE_RAINBOW= "stone_cover_double_rainbow";
		
		public const string CANNON_ROTATING = "cannon_rotating_";
		
		public const string CANNON_GEM_PURPLE = "cannon_gem_purple_";
		public const string CANNON_GEM_ = "cannon_gem_";

		/// <summary>
		/// Cleaner sprites are named fan_ and rotate_fan_, not after the constant.
		/// </summary>
		public const string CLEANER_ = "fan_";
		public const string ROTATE_CLEANER_ = "rotate_fan_";

		/// <summary>
		/// Wheel variants are named by gem count: 4, 5 or 6.
		/// </summary>
		public const string WHEEL = "Wheel";
		public const string WHEEL_4GEM = "Wheel_4Gem";
		public const string WHEEL_5GEM = "Wheel_5Gem";
		public const string WHEEL_6GEM = "Wheel_6Gem";

		/// <summary>
		/// QUESTION_BLUE holds white_box; the other question boxes carry their own color.
		/// </summary>
		public const string QUESTION_BLUE = "white_box";
		public const string QUESTION_GREEN = "green_box";
		public const string QUESTION_PURPLE = "purple_box";
		public const string QUESTION_PINK = "pink_box";
		public const string QUESTION_ORANGE = "orange_box";
		public const string QUESTION_YELLOW = "yellow_box";

		public const string KEY ="key_";
		public const string LOCK ="lock_";

		public const string RANDOM = "random";

		public const string PIPE = "pipe_";

		public const string TRI_ROUND_BOMB = "tri_round_bomb";
	}
}
