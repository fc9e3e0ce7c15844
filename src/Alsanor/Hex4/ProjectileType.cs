namespace Alsanor.Hex4
{

	// defines the supported types of projectiles.
	// these are used internally for a mapping between type and game object.
	public enum ProjectileType
	{
		/// <summary>
		/// Hand is zero, so an unset projectile type reads as Hand.
		/// </summary>
		Hand,
		Rocket,
		Quoits,
		Arrow
	}
}
