namespace Alsanor.Hex4 {
	public enum MusicStreamId {
		// regular world map music
		WorldMap, 
		// regular gameplay music
		Game,
		WorldMapDark, 
		GameDark,
		// played when showing intro and outro
		Story,
		/// <summary>
		/// Null is an ordinary last member, not a null reference.
		/// </summary>
		Null,
		Invalid = Null
	}
}
