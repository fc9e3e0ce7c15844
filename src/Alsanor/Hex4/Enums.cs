/*
 * Enumerations used across the game: visual effect ids, effect view scope, game mode and the
 * Facebook login state. Only EffectId sets numbers for its members.
 */
namespace Alsanor.Hex4
{
	/// <summary>
	/// Each member has an explicit number from 0 to 40, so reordering members keeps the integer
	/// values that are stored or cast.
	/// </summary>
	public enum EffectId
	{
		None = 0,
		Bullet = 1,
		Bomb = 2,
		Hint = 3,
		Dissolve = 4,
		IdleBomb = 5,
		IdleBullet = 6,
		IdleRainbow = 7,
		IdleDoubleBomb = 8,
		IdleBulletStar = 9,
		IdleBulletBomb = 10,
		IdleDoubleRainbow = 11,
		TriggeredBomb = 12,
		TriggeredBullet = 13,
		TriggeredRainbow = 14,
		TriggeredDoubleBomb = 15,
		TriggeredBulletStar = 16,
		TriggeredBulletBomb = 17,
		TriggeredDoubleRainbow = 18,
		DoubleBomb = 19,
		Rainbow = 20,
		DoubleRainbow = 21,
		Score = 22,
		CageRemove = 23,
		GemMerge = 24,
		RainbowRay = 25,
		SupergemMerge = 26,
		BoostTileClear = 27,
		FlyingItem = 28,
		SelectedItem = 29,
		DeselectedItem = 30,
		BossHit = 31,
		BossHitExplosion = 32,
		BlackHole = 33,
		CannonShooting = 34,
		Score_More = 35,
		Bullet_Dissolve = 36,
		Bullet_Hit_Block = 37,
		Drop_Item_Idle1 = 38,
		Drop_Item_Idle2 = 39,
		Drop_Item_Idle3 = 40,
	}

	public enum EffectViewScope
	{
		Default,
		Nested,
		Global
	}
	
	public enum GameMode
	{
		Init,
		Running,
		/// <summary>
		/// Preparing is an alias of Init with the same value, 0, so a switch cannot have separate
		/// case labels for both.
		/// </summary>
		Preparing = Init
	}

	public enum FacebookState
	{
		LoggedOut,
		LoggingIn,
		LoggedIn
	}
	
}
