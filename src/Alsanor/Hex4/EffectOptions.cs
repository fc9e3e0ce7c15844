using UnityEngine;

namespace Alsanor.Hex4
{
	/**
	*  list of all possible options for effects
	* @class EffectOptions
	* 
	* @constructor
	* 
	*/
	public class EffectOptions
	{
	    /// <summary>
	    /// Effect views read these keys as string literals, so a renamed key must be changed in
	    /// both places. The type stored under "directions" differs by view: the dissolve and
	    /// block-hit views cast it to int, while the cannon and line views cast it to int[].
	    /// </summary>
	    public const string DIRS = "directions";
		public const string EXCLUDE_DIRS = "ex_direction";
		public const string EXCLUDE_DIRS_MINUS_1 = "ex_direction_m_1";
		public const string EXCLUDE_DIRS_PLUS_1 = "ex_direction_p_1";
		/// <summary>
		/// Read by presence only.
		/// </summary>
		public const string TRIPLE= "triple";
		public const string HITPOINTS = "hitpoints"; // int
		public const string HITPOINTS_START = "hitpointsStart"; // int
		public const string SCORE = "score"; // int
		public const string COLOR = "color"; // EGemColors.value
		/// <summary>
		/// NormalGemEffectView casts this to Vector2 and adds the board offset to it.
		/// </summary>
		public const string TARGET_POSITION = "targetPosition"; // Vector2 position in world coordinates ( to keep space and apparently every game does it this way so i collide with mouseHit ray ( only object with collider 2D is the board ) 
		public const string TARGET_INDEX = "targetIndex";
		public const string TARGET_DEPTH = "targetDepth";
		public const string TARGET_VIEW = "targetView";
		public const string COORDINATES = "coordinates"; // int list
		public const string TYPE = "type";
		public const string OFFSET = "offset"; // direction offset
		public const string STUNNED = "stunned"; //indicator if it is stunned or not
		public const string STUNNED_NUM = "STUNNED_NUM";
		public const string DIRECTION = "direction";
		public const string COLOR_COUNT = "color_count";
		
		public const string VALUE = "value";
		public const string DURATION = "duration";
		public const string TARGET_LAYER = "target_layer";
		
		public const string PATH = "path"; // vector from 720 anim at path

		public const string From_Direction = "fromeDir";
		public const string To_Direction= "toDir";

		public const string WHELL_REMAIN_COLORS = "wheel_remain_colors"; // list in wheel bomb to catch each effect and update remaining colors
		public const string ITEM_TYPE = "item_type";

	}
}
