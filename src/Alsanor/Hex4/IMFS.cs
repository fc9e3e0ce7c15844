/*
 * Request settings made of a type string, a parameter dictionary, Facebook users to ignore and a
 * flag for including users playing the game, together with a Reset method.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMFS
	{
		string type { get; set; }
		Dictionary<string, object> parameters { get; set; }
		List<FacebookUser> ignoreUsers { get; set; }
		bool includeUsersPlayingGame { get; set; }
		void Reset();
	}
}
