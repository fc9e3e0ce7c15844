/*
 * Holds the data for one skill and is filled from JSON: type, charge, three parameters, texts,
 * icon, cost type and costs, boss damage, score base and discount rate. It also carries an
 * IActivity and an IsDiscount flag. Every member has a setter, so any holder can change a skill.
 */
namespace Alsanor.Hex4
{
	public interface ISkill : IUpdateable
	{
		int id { get; set; }

		int skill_type{ get; set; }

		int charge{ get; set; }

		int param_1{ get; set; }

		int param_2{ get; set; }

		string param_3{ get; set; }

		string effect{ get; set; }

		string detail{ get; set; }

		string detailKey{ get; set; }

		string name{ get; set; }

		int point_bonus{ get; set; }

		string icon{ get; set; }

		CostType costtype{ get; set; }

		int cost_1{ get; set; }

		int cost_3{ get; set; }

		int bossDamage{ get; set; }

		string user_guide_key{ get; set; }

		int score_base{ get; set; }

		int selection{ get; set; }

		int discount_rate{ get; set; }

		IActivity activity { get; set; }

		bool IsDiscount { get; set; }

	}
}
