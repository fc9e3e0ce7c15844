/*
 * Numbers UI animations explicitly from one to eight, so the values stay fixed if members are
 * reordered.
 */
namespace Alsanor.Hex4
{
	public enum UIAnimationID
	{
		STAGE_FLY_STAR_1		= 1,
		STAGE_FLY_STAR_2		= 2,
		STAGE_FLY_STAR_3		= 3,
		APP_FLY_HEART			= 4,
		STAGE_FLY_BANNER		= 5,
		STAGE_FLY_ITEM			= 6,
		STAGE_CHANGE_ALL_COLOR	= 7,
		STAGE_COMPANION_FLY_HEAD= 8,
	}
}
