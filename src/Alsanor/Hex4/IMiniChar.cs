/*
 * Config record for a mini character: name, detail, story key and description, icon, skill type
 * and id, a read-only list of mini level numbers, and unlock requirements by stars and level.
 * level_limit is a string, while unlock_level is an int.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IMiniChar : IUpdateable
	{
		int id { get; set; }
		string minichar_name { get; set; }
		string detail { get; set; }
		string story_key { get; set; }
		string story_desc { get; set; }
		string level_limit { get; set; }
		string icon { get; set; }
		int skill_type { get; set; }
		int skill_id { get; set; }
		List<int> mini_levels { get; }
		int unlock_stars { get; set; }
		int unlock_level { get; set; }
	}
}
