/*
 * Round score with a total amount, a share earned by skill, per-field scores looked up by field
 * index and a float multiplier setter.
 */
namespace Alsanor.Hex4
{
	public interface IScore
	{
		int amount { get; set; }
		int amountBySkill { get; set; }

		/// <summary>
		/// AddScore records an amount together with the field index it was earned at, and
		/// GetFieldScore reads scores back by that same index.
		/// </summary>
		void AddScore(int amount, int fieldIndex);
		void SetMultiplier(float multiplier);
		int GetFieldScore(int fieldIndex);
		void Reset();
	}
}
