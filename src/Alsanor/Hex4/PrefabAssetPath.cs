/*
 * Collects resource paths for game, board item, boost and UI prefabs. GetInstance loads an asset
 * by path, clones it under a parent and resets its local position and scale. Most values are full
 * paths. Those ending in an underscore or slash read as prefixes rather than single prefabs, and
 * BOARD_ITEM_LAYER_NAME is a bare object name.
 */
using UnityEngine;
using calmefen;

namespace Alsanor.Hex4
{
	public class PrefabAssetPath
	{
		/// <summary>
		/// Top-level game and board prefabs sit directly under Prefabs/Game, next to a static board
		/// item prefab in its Items folder.
		/// </summary>
		public const string GAME = "Prefabs/Game/Game";
		public const string BOARD = "Prefabs/Game/Board";
		public const string STATIC_BOARD_ITEM = "Prefabs/Game/Items/StaticBoardItem";

		/// <summary>
		/// The plain gem prefab plus one variant per color, each named by appending an underscore
		/// and the color to the base path.
		/// </summary>
		public const string BOARD_ITEM_NORMAL				 = "Prefabs/Game/Items/NormalGemPrefab";
		public const string BOARD_ITEM_NORMAL_BLUE			 = "Prefabs/Game/Items/NormalGemPrefab_Blue";
		public const string BOARD_ITEM_NORMAL_GREEN			 = "Prefabs/Game/Items/NormalGemPrefab_Green";
		public const string BOARD_ITEM_NORMAL_PINK			 = "Prefabs/Game/Items/NormalGemPrefab_Pink";
		public const string BOARD_ITEM_NORMAL_PURPLE		 = "Prefabs/Game/Items/NormalGemPrefab_Purple";
		public const string BOARD_ITEM_NORMAL_RED			 = "Prefabs/Game/Items/NormalGemPrefab_Red";
		public const string BOARD_ITEM_NORMAL_YELLOW		 = "Prefabs/Game/Items/NormalGemPrefab_Yellow";
		/// <summary>
		/// Ends in an underscore, so the value alone names no prefab; a suffix must follow.
		/// </summary>
		public const string BOARD_ITEM_KEY		= "Prefabs/Game/Items/KeyPrefab_";

		public const string PORTAL_ENTRANCE				= "Prefabs/Game/Items/PortalEntrancePrefab";
		public const string PORTAL_EXIT					= "Prefabs/Game/Items/PortalExitPrefab";

		/// <summary>
		/// Bomb prefabs sit in the Items/Bomb subfolder, unlike most other item prefabs.
		/// </summary>
		public const string BOARD_ITEM_ROUND_BOMB			 = "Prefabs/Game/Items/Bomb/RoundBombPrefab";
		public const string BOARD_ITEM_COLOR_BOMB			 = "Prefabs/Game/Items/Bomb/ColorBombPrefab";
		public const string BOARD_ITEM_DOUBLE_BOMB			 = "Prefabs/Game/Items/Bomb/DoubleBombPrefab";
		public const string BOARD_ITEM_TRI_ROUND_BOMB		 = "Prefabs/Game/Items/Bomb/TriRoundBombPrefab";
		public const string BOARD_ITEM_LINE_BOMB			 = "Prefabs/Game/Items/Bomb/LineBombPrefab";
		/// <summary>
		/// Holds the same path as BOARD_ITEM_COLOR_TRI_LINE_BOMB, so both load
		/// ColorTriLineBombPrefab; changing one leaves the other as it is.
		/// </summary>
		public const string BOARD_ITEM_COLOR_LINE_BOMB			 = "Prefabs/Game/Items/Bomb/ColorTriLineBombPrefab";
		public const string BOARD_ITEM_LINE_BOMB_HORIZONTAL	 = "Prefabs/Game/Items/Bomb/LineBombPrefab_Horizontal";

		public const string BOARD_ITEM_STAR_BOMB             = "Prefabs/Game/Items/Bomb/StarBombPrefab";
		public const string BOARD_ITEM_COLOR_STAR_BOMB             = "Prefabs/Game/Items/Bomb/ColorStarBombPrefab";
		public const string BOARD_ITEM_TRI_LINE_BOMB         = "Prefabs/Game/Items/Bomb/TriLineBombPrefab";
		public const string BOARD_ITEM_COLOR_TRI_LINE_BOMB         = "Prefabs/Game/Items/Bomb/ColorTriLineBombPrefab";
		
		/// <summary>
		/// The plain rainbow, rainbow bullet and double rainbow live in Items, while the color and
		/// bomb variants live in Items/Bomb.
		/// </summary>
		public const string BOARD_ITEM_RAINBOW				 = "Prefabs/Game/Items/RainbowPrefab";
		public const string BOARD_ITEM_COLORRAINBOW			 = "Prefabs/Game/Items/Bomb/ColorRainbowPrefab";
		public const string BOARD_ITEM_RAINBOW_BOMB			 = "Prefabs/Game/Items/Bomb/RainbowBombPrefab";
		public const string BOARD_ITEM_RAINBOW_BULLET		 = "Prefabs/Game/Items/RainbowBulletPrefab";
		public const string BOARD_ITEM_DOUBLE_RAINBOW		 = "Prefabs/Game/Items/DoubleRainbowPrefab";

		/// <summary>
		/// The layered item path points at FishcanPrefab; the constant's name and the prefab name
		/// differ.
		/// </summary>
		public const string BOARD_ITEM_LAYERED_ITEM			 = "Prefabs/Game/Items/FishcanPrefab";
		public const string BOARD_ITEM_ICAN			 = "Prefabs/Game/Items/IcanPrefab";

		/// <summary>
		/// The stone itself is under Items, while every stone bomb variant is under Items/Bomb.
		/// Casing differs between entries, such as StoneTriLinebombPrefab and StoneLineBombPrefab.
		/// </summary>
		public const string BOARD_ITEM_STONE	="Prefabs/Game/Items/StonePrefab";
		public const string BOARD_ITEM_STONE_LINE_BOMB ="Prefabs/Game/Items/Bomb/StoneLineBombPrefab";
		public const string BOARD_ITEM_STONE_ROUND_BOMB ="Prefabs/Game/Items/Bomb/StoneBombPrefab";
		public const string BOARD_ITEM_STONE_TRI_LINE_BOMB ="Prefabs/Game/Items/Bomb/StoneTriLinebombPrefab";
		public const string BOARD_ITEM_STONE_DOUBLE_BOMB ="Prefabs/Game/Items/Bomb/StoneDoubleBombPrefab";
		public const string BOARD_ITEM_STONE_RAINBOW ="Prefabs/Game/Items/Bomb/StoneRainbowPrefab";
		public const string BOARD_ITEM_STONE_DOUBLE_RAINBOW ="Prefabs/Game/Items/Bomb/StoneDoubleRainbowPrefab";
		public const string BOARD_ITEM_STONE_STAR_BOMB ="Prefabs/Game/Items/Bomb/StoneStarbombPrefab";

		public const string BOARD_ITEM_CAGED_ITEM		= "Prefabs/Game/Items/CagedItemPrefab";
		/// <summary>
		/// Another underscore-ended prefix, like the key path above.
		/// </summary>
		public const string BOARD_ITEM_LOCK = "Prefabs/Game/Items/LockPrefab_";
		public const string BOARD_ITEM_NET_FACTORY_ITEM = "Prefabs/Game/Items/NetFactoryItemPrefab";
		public const string BOARD_ITEM_NET_ITEM = "Prefabs/Game/Items/NetItemPrefab";
		public const string BOARD_ITEM_TAPE_ITEM		= "Prefabs/Game/Items/TapeItemPrefab";
		public const string BOARD_ITEM_CREAM_ITEM		= "Prefabs/Game/Items/CreamItemPrefab";
		public const string BOARD_ITEM_BRICKS_ITEM= "Prefabs/Game/Items/BricksItemPrefab";
		public const string BOARD_ITEM_DIRT		= "Prefabs/Game/Items/DirtPrefab";
		
		/// <summary>
		/// Background and exit field prefabs; only the first of these file names ends in Prefab.
		/// </summary>
		public const string BOARD_ITEM_BACKGROUND_FIELD		= "Prefabs/Game/Items/BackgroundFieldPrefab";
		public const string BOARD_ITEM_WINDOW_BACKGROUND_FIELD		= "Prefabs/Game/Items/WindowBackgroundField";
		public const string BOARD_ITEM_BLOCK_BACKGROUND_FIELD = "Prefabs/Game/Items/BlockBackgroundField";
		public const string BOARD_ITEM_DEFAULT_BACKGROUND_FIELD = "Prefabs/Game/Items/DefaultBackgroundField";
		public const string BOARD_ITEM_EXIT_FIELD			= "Prefabs/Game/Items/ExitField";
		
	    /// <summary>
	    /// Switcher, pipe and converter cover paths are underscore-ended prefixes, while the
	    /// creator field path is complete.
	    /// </summary>
	    public const string BOARD_ITEM_SWITCHER_FIELD       = "Prefabs/Game/Items/SwitcherField_";
		public const string BOARD_ITEM_Pipe_FIELD = "Prefabs/Game/Items/PipeField_";
		public const string BOARD_ITEM_CONVERTER_COVER		= "Prefabs/Game/Items/ConverterCover_";
		public const string BOARD_ITEM_CREATOR_FIELD	 = "Prefabs/Game/Items/CreatorFieldPrefab";

		public const string BOARD_ITEM_MAGNETCOVER		= "Prefabs/Game/Items/MagnetCoverItemPrefab";
		/// <summary>
		/// Three dropping item prefabs distinguished only by a trailing digit.
		/// </summary>
		public const string BOARD_ITEM_DROPPING_1		= "Prefabs/Game/Items/DroppingItemPrefab1";
		public const string BOARD_ITEM_DROPPING_2		= "Prefabs/Game/Items/DroppingItemPrefab2";
		public const string BOARD_ITEM_DROPPING_3		= "Prefabs/Game/Items/DroppingItemPrefab3";
		public const string BOARD_ITEM_COLUMN_BURSTER_EFFECT		= "Prefabs/Game/Items/ColumnBursterEffectPrefab";

		/// <summary>
		/// BOARD_ITEM_LAYER is a loadable path; BOARD_ITEM_LAYER_NAME repeats only its last
		/// segment, which is an object name rather than a path.
		/// </summary>
		public const string BOARD_ITEM_LAYER			= "Prefabs/Game/BoardItemLayer";
		public const string BOARD_ITEM_LAYER_NAME			= "BoardItemLayer";
        
        public const string BOARD_ITEM_CLIMBER		= "Prefabs/Game/Items/ClimberPrefab";
        public const string BOARD_ITEM_CANNON		= "Prefabs/Game/Items/CannonPrefab";
		public const string BOARD_ITEM_CLEANER = "Prefabs/Game/Items/CleanerPrefab";
        public const string BOARD_ITEM_CANNON_GEM		= "Prefabs/Game/Items/CannonGemPrefab";
        public const string BOARD_ITEM_WHEEL ="Prefabs/Game/Items/WheelPrefab";

        /// <summary>
        /// Boost view prefabs live under Prefabs/Game/Boosts, apart from the NGUI boosts folder
        /// held in BOOSTS.
        /// </summary>
        public const string BOOST_VIEW_QUOITS = "Prefabs/Game/Boosts/BoostViewQuoits";
		public const string BOOST_VIEW_ARROW = "Prefabs/Game/Boosts/BoostViewArrow";
		public const string BOOST_VIEW_5 = "Prefabs/Game/Boosts/BoostView_5";

		/// <summary>
		/// Boss and treasure box each have a whole prefab and a part prefab.
		/// </summary>
		public const string BOARD_ITEM_BOSS = "Prefabs/Game/Items/BossPrefab";
		public const string BOARD_ITEM_BOSS_PART = "Prefabs/Game/Items/BossPartPrefab";
		public const string BOARD_ITEM_TREASUREBOX = "Prefabs/Game/Items/TreasureBoxPrefab";
		public const string BOARD_ITEM_BOSS_TREASUREBOXPART = "Prefabs/Game/Items/TreasureBoxPartPrefab";

		public const string BOARD_ITEM_TUTORIAL_COVER = "Prefabs/Game/Items/TutorialCoverPrefab";
		public const string BOARD_ITEM_CREAM_FACTORY		= "Prefabs/Game/Items/CreamFactoryPrefab";
		public const string BOARD_ITEM_QUESTION		= "Prefabs/Game/Items/QuestionPrefab";
		public const string BOARD_ITEM_QUESTION_BOX		= "Prefabs/Game/Items/QuestionBoxPrefab";

		public const string COMPANION_ITEM_COLOR_COLLECT		= "Prefabs/Game/Items/CompanionColorCollectPrefab";

		public const string COMPANION_SNAKE	= "Prefabs/Game/Items/SnakePrefab";

		public const string BOARD_ITEM_BLACK_HOLE = "Prefabs/Game/Items/BlackHolePrefab";
		public const string BOARD_ITEM_BLACK_HOLE_Small = "Prefabs/Game/Items/SmallBlackHolePrefab";

        public const string TOUCH_COLLIDER = "Prefabs/Game/TouchCollider";

		/// <summary>
		/// WORLD_MAP sits under Prefabs/UI/GUIScript, while WORLD_MAP_PREFAB_PATH points into the
		/// NGUI WorldMap folder.
		/// </summary>
		public const string WORLD_MAP = "Prefabs/UI/GUIScript/WorldMap";
		public const string GAME_HUD = "Prefabs/Game/GameHUD";
        public const string CAMERA = "Prefabs/Misc/Camera";
        public const string INTRO_ANIMATION = "Prefabs/Intro/IntroAnimation";

		/// <summary>
		/// NGUI screen prefabs, each a complete path.
		/// </summary>
		public const string OBJECTIVE_VIEW = "Prefabs/UI/NGUI/ObjectiveView";
		public const string COMPANION_VIEW = "Prefabs/UI/NGUI/Companion";
		public const string COMPANION_CHARACTER_VIEW = "Prefabs/UI/NGUI/CharacterScreen";
		public const string TUTORIAL_UI_VIEW = "Prefabs/UI/NGUI/TutorialUIScreen";
		public const string COMMON_TUTORIAL_UI_VIEW = "Prefabs/UI/NGUI/CommonTutorialUIScreen";
		public const string COMMON_UI_ANIMATION = "Prefabs/UI/NGUI/UIAnimationScreen";
		public const string CONNECT_VIEW = "Prefabs/UI/NGUI/ConnectView";
		public const string PREFILL_CONNECT_VIEW = "Prefabs/UI/NGUI/PrefillConnectView";
		public const string HIGHSCORE_VIEW = "Prefabs/UI/NGUI/HighscoreView";
		/// <summary>
		/// Values ending in a slash are folder prefixes; a file name must be appended to reach a
		/// prefab.
		/// </summary>
		public const string BOOSTS = "Prefabs/UI/NGUI/Boosts/";
		public const string AVATAR_PATH = "Prefabs/Avatar/";
		/// <summary>
		/// Built at compile time from AVATAR_PATH, giving Prefabs/Avatar/Mini/.
		/// </summary>
		public const string MINI_AVATAR_PATH = AVATAR_PATH + "Mini/";
		public const string MYPAGE_BG_PATH = "Prefabs/MyPage/BG/";
		public const string MYPAGE_ITEM_PATH = "Prefabs/MyPage/Item/";
		public const string MYPAGE_TANTOU_PATH = "Prefabs/MyPage/Tantou/";

		public const string NET_SCOUT_VIEW = "Prefabs/UI/NGUI/NetScoutScreen";
		public const string STORY_MANAGER_VIEW = "Prefabs/UI/NGUI/StoryManagerScreen";
		public const string WORLD_MAP_PREFAB_PATH = "Prefabs/UI/NGUI/WorldMap/Map";
		/// <summary>
		/// AVATAR_VICTORY is also a folder prefix ending in a slash.
		/// </summary>
		public const string AVATAR_VICTORY = "Prefabs/UI/NGUI/VictoryScreen/";
		public const string IDENTITY_CONFLICT = "Prefabs/UI/NGUI/IdentityConflictScreen";

		public const string CONTINUE_PATH ="Prefabs/UI/Spine_Prefab/continue";

		/// <summary>
		/// GACHA_PATH lacks the Prefabs/ root used by the other paths, and MAP_SELECT_LEVEL is an
		/// underscore-ended prefix.
		/// </summary>
		public const string GACHA_PATH = "Gacha/";
		public const string MAP_SELECT_LEVEL = "Prefabs/UI/UGUI/map/Level_";

		/// <summary>
		/// Loads the asset through ResourcesEx.LoadResourcesOrLocal and clones it. The as cast
		/// yields null instead of throwing when the loaded object is not a GameObject.
		/// </summary>
		public static GameObject GetInstance(string path, Transform parent)
        {

			var item = ResourcesEx.LoadResourcesOrLocal(path) as GameObject;
            var obj = GameObject.Instantiate(item);
            // The one-argument SetParent keeps the clone's world transform. Local position and
            // scale are therefore reset afterwards to put it at the parent's origin at unit scale,
            // while rotation is left as SetParent computed it.
            obj.transform.SetParent(parent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            return obj;
        }
	}
}
