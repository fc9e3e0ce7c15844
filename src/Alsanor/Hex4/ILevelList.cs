/*
 * Holds the ordered list of levels together with the current level index, event and
 * treasure-unlock state. It supports editing that list: insert, clone, delete, move, renumber and
 * duplicate-id checks. Levels can also be looked up by id.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface ILevelList : IUpdateable
	{
		int currentLevelIndex { get; set; }
		int currentEventID { get; set; }
		List<string> currentEventMaps { get; set; }
		int currentTreasureUnlockLevelID { get; set; }
		IList<ILevel> levels { get; }

		ILevel level { get; }

		void AddAt(ILevel level);
		void Clone(int levelNum, int levelNumNew);
		void Delete(int selectedIndex);
		/// <summary>
		/// MoveBy shifts the selected entry by a number of steps and returns an int.
		/// </summary>
		int MoveBy(int selectedIndex, int steps);
		void ChangeLevelID(int oldLevelID, int newLevelID);
		/// <summary>
		/// A caller can check a level id with IsDuplicateLevelID before passing it to
		/// ChangeLevelID.
		/// </summary>
		bool IsDuplicateLevelID(int levelID);

		void UpdateLevelUnit(JSONNode data);

		ILevel GetLevelData(int levelID);
	}
}
