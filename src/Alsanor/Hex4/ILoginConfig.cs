/*
 * Config for a login activity: its id, the reward id it grants and a number of days.
 */
namespace Alsanor.Hex4
{
	public interface ILoginConfig : IUpdateable
	{
		int id { get; set; }
		int rewardID { get; set; }
		int days { get; set; }
	}
}
