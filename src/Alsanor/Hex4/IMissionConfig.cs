/*
 * Config record for a mission: name and key, mission type, pack, day of week, and a goal type with
 * two integer parameters. nextMission holds the id of another mission, which lets missions be
 * linked in a chain.
 */
namespace Alsanor.Hex4
{
	public interface IMissionConfig : IUpdateable
	{
		int id { get; set; }
		string missionName { get; set; }
		string missionKey { get; set; }
		int missionType { get; set; }
		int packId { get; set; }
		int dayOfWeek { get; set; }
		int goalPara1 { get; set; }
		int goalPara2 { get; set; }
		int goalType { get; set; }
		int nextMission { get; set; }
	}
}
