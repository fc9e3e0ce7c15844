namespace Alsanor.Hex4
{
	// This enum defines the list of supported layers.
	// layers are rendered in the order defined here (from back to front)
	// they are handled at runtime in StageController.GetEntityList
	public enum LayerId
	{
		Fields,
		Items,
		Covers,
		Tutorial,
		ItemsSwap,
		/// <summary>
		/// Declared last, so it is drawn in front of every other layer.
		/// </summary>
		ItemIcon,
		/// <summary>
		/// The fields under everything, which stay in their cell when pipes move the rest.
		/// </summary>
		Background = Fields,
	}
}
