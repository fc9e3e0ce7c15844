/*
 * Read-only data for one theme, filled from JSON: id, required stars, level range, map ids, name,
 * background and visibility.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IThemeLevel : IUpdateable
	{
		int themeID { get; }

		int requireStars{ get; }

		int startLevel { get; }

		int endLevel { get; }

		List<int> maps { get; }

		string themeName { get; }

		bool isVisible { get; }


		string themeBg { get; }
	}
}
