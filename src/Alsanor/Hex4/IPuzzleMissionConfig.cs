/*
 * Config record for a puzzle mission: description and tips, mission and count types, picture id,
 * goal parameters and a level range. goalPara2 is a list, unlike goalPara1, and it also carries
 * avatarOnly plus lists of item and mini ids.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPuzzleMissionConfig : IUpdateable
	{
		int id { get; set; }
		string desc { get; set; }
		string tips { get; set; }
		int missionType { get; set; }
		int picId { get; set; }
		int goalPara1 { get; set; }
		List<int> goalPara2 { get; set; }
		int countType { get; set; }
		int minLevel { get; set; }
		int maxLevel { get; set; }
		int avatarOnly { get; set; }
		List<int> items { get; set; }
		List<int> mini { get; set; }
	}
}
