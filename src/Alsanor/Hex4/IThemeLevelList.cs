/*
 * Looks up loaded themes by theme id, level, level id or map id. ExistsMapID lets a caller test a
 * map id before it asks for that map's theme.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IThemeLevelList : IUpdateable
	{
		List<IThemeLevel> themeLevels{ get; }

		IThemeLevel getThemeByLevel(int level);

		IThemeLevel getThemeByID(int id);
		IThemeLevel GetThemeByLevelID(int levelID);
		int GetMapIndexByLevelID(int levelID);

		int GetMaxMapIDInAllTheme();
		int GetMaxMapID(int themeID);
		IThemeLevel GetThemeByMapID(int mapID);
		bool ExistsMapID(int mapID);
	}
}
