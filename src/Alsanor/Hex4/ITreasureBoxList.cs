/*
 * treasureDic nests two int-keyed dictionaries, and GetTreasure also takes caller-held int-to-int
 * data, so its result can differ from one caller to the next.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ITreasureBoxList : IUpdateable
	{
		Dictionary<int, Dictionary<int, ITreasureBox>> treasureDic { get; }
		ITreasureBox GetTreasure(int boxId, Dictionary<int, int> gotIdDic);
	}
}
