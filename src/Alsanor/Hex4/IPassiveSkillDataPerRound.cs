/*
 * Per-round passive skill state: two bonus flags and a read-only list of passive skill ids. It has
 * settable properties for the board, item-init signal, round, companion, objectives and boss, and
 * Init methods that take those same types. Other methods add score, map an old score value to a
 * new one, add charge, and update the boss from damage or at start. Clear is also declared.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPassiveSkillDataPerRound
	{
		bool isGoldBonus { get; set; }
		bool firstLuckyBonus { get; set; }

		List<int> passiveSkillID { get; }
		IBoard _board { get; set; }
		InitItemSignal _initItemSignal { get; set; }
		IRound _round { get; set; }
		ICompanion _companion { get; set; }
		IObjectives _objective { get; set; }
		IBoss _boss { get; set; }

		void InitRound(IRound round);
		/// <summary>
		/// InitBaord takes both the board and the InitItemSignal, the same types held by _board and
		/// _initItemSignal.
		/// </summary>
		void InitBaord(IBoard board, InitItemSignal initItem);
		void AddScore(IScore hurt);
		/// <summary>
		/// GetRTScore takes an old score value and returns an int.
		/// </summary>
		int GetRTScore(int oldValue);
		void InitCharge(ICompanion companion);
		void AddCharge(ICompanion companion, float chargeNum);
		void UpdateBoss(IObjectives objectives, int damage);
		void UpdateBossAtStart(IBoard board,IBoss boss, IObjectives objectives);
		void Clear();
	}
}
